using System;

namespace belnonor.componentImpl.PICMICROS.My.Resources
{
    internal sealed partial class Resources
    {

        internal static string str851
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str851", resourceCulture);
                return temp;
            }
        }

        internal static string str852
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str852", resourceCulture);
                return temp;
            }
        }

        internal static string str853
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str853", resourceCulture);
                return temp;
            }
        }

        internal static string str854
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str854", resourceCulture);
                return temp;
            }
        }

        internal static string str855
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str855", resourceCulture);
                return temp;
            }
        }

        internal static string str856
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str856", resourceCulture);
                return temp;
            }
        }

        internal static string str857
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str857", resourceCulture);
                return temp;
            }
        }

        internal static string str858
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str858", resourceCulture);
                return temp;
            }
        }

        internal static string str859
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str859", resourceCulture);
                return temp;
            }
        }

        internal static string str86
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str86", resourceCulture);
                return temp;
            }
        }

        internal static string str860
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str860", resourceCulture);
                return temp;
            }
        }

        internal static string str861
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str861", resourceCulture);
                return temp;
            }
        }

        internal static string str862
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str862", resourceCulture);
                return temp;
            }
        }

        internal static string str863
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str863", resourceCulture);
                return temp;
            }
        }

        internal static string str864
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str864", resourceCulture);
                return temp;
            }
        }

        internal static string str865
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str865", resourceCulture);
                return temp;
            }
        }

        internal static string str866
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str866", resourceCulture);
                return temp;
            }
        }

        internal static string str867
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str867", resourceCulture);
                return temp;
            }
        }

        internal static string str868
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str868", resourceCulture);
                return temp;
            }
        }

        internal static string str869
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str869", resourceCulture);
                return temp;
            }
        }

        internal static string str87
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str87", resourceCulture);
                return temp;
            }
        }

        internal static string str870
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str870", resourceCulture);
                return temp;
            }
        }

        internal static string str871
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str871", resourceCulture);
                return temp;
            }
        }

        internal static string str872
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str872", resourceCulture);
                return temp;
            }
        }

        internal static string str873
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str873", resourceCulture);
                return temp;
            }
        }

        internal static string str874
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str874", resourceCulture);
                return temp;
            }
        }

        internal static string str875
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str875", resourceCulture);
                return temp;
            }
        }

        internal static string str876
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str876", resourceCulture);
                return temp;
            }
        }

        internal static string str877
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str877", resourceCulture);
                return temp;
            }
        }

        internal static string str878
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str878", resourceCulture);
                return temp;
            }
        }

        internal static string str879
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str879", resourceCulture);
                return temp;
            }
        }

        internal static string str88
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str88", resourceCulture);
                return temp;
            }
        }

        internal static string str880
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str880", resourceCulture);
                return temp;
            }
        }

        internal static string str881
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str881", resourceCulture);
                return temp;
            }
        }

        internal static string str882
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str882", resourceCulture);
                return temp;
            }
        }

        internal static string str883
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str883", resourceCulture);
                return temp;
            }
        }

        internal static string str884
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str884", resourceCulture);
                return temp;
            }
        }

        internal static string str885
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str885", resourceCulture);
                return temp;
            }
        }

        internal static string str886
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str886", resourceCulture);
                return temp;
            }
        }

        internal static string str887
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str887", resourceCulture);
                return temp;
            }
        }

        internal static string str888
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str888", resourceCulture);
                return temp;
            }
        }

        internal static string str889
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str889", resourceCulture);
                return temp;
            }
        }

        internal static string str89
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str89", resourceCulture);
                return temp;
            }
        }

        internal static string str890
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str890", resourceCulture);
                return temp;
            }
        }

        internal static string str891
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str891", resourceCulture);
                return temp;
            }
        }

        internal static string str892
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str892", resourceCulture);
                return temp;
            }
        }

        internal static string str893
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str893", resourceCulture);
                return temp;
            }
        }

        internal static string str894
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str894", resourceCulture);
                return temp;
            }
        }

        internal static string str895
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str895", resourceCulture);
                return temp;
            }
        }

        internal static string str896
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str896", resourceCulture);
                return temp;
            }
        }

        internal static string str897
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str897", resourceCulture);
                return temp;
            }
        }

        internal static string str898
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str898", resourceCulture);
                return temp;
            }
        }

        internal static string str899
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str899", resourceCulture);
                return temp;
            }
        }

        internal static string str9
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str9", resourceCulture);
                return temp;
            }
        }

        internal static string str90
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str90", resourceCulture);
                return temp;
            }
        }

        internal static string str900
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str900", resourceCulture);
                return temp;
            }
        }

        internal static string str901
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str901", resourceCulture);
                return temp;
            }
        }

        internal static string str902
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str902", resourceCulture);
                return temp;
            }
        }

        internal static string str903
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str903", resourceCulture);
                return temp;
            }
        }

        internal static string str904
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str904", resourceCulture);
                return temp;
            }
        }

        internal static string str905
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str905", resourceCulture);
                return temp;
            }
        }

        internal static string str906
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str906", resourceCulture);
                return temp;
            }
        }

        internal static string str907
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str907", resourceCulture);
                return temp;
            }
        }

        internal static string str908
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str908", resourceCulture);
                return temp;
            }
        }

        internal static string str909
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str909", resourceCulture);
                return temp;
            }
        }

        internal static string str91
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str91", resourceCulture);
                return temp;
            }
        }

        internal static string str910
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str910", resourceCulture);
                return temp;
            }
        }

        internal static string str911
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str911", resourceCulture);
                return temp;
            }
        }

        internal static string str912
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str912", resourceCulture);
                return temp;
            }
        }

        internal static string str913
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str913", resourceCulture);
                return temp;
            }
        }

        internal static string str914
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str914", resourceCulture);
                return temp;
            }
        }

        internal static string str915
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str915", resourceCulture);
                return temp;
            }
        }

        internal static string str916
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str916", resourceCulture);
                return temp;
            }
        }

        internal static string str917
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str917", resourceCulture);
                return temp;
            }
        }

        internal static string str918
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str918", resourceCulture);
                return temp;
            }
        }

        internal static string str919
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str919", resourceCulture);
                return temp;
            }
        }

        internal static string str92
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str92", resourceCulture);
                return temp;
            }
        }

        internal static string str920
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str920", resourceCulture);
                return temp;
            }
        }

        internal static string str921
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str921", resourceCulture);
                return temp;
            }
        }

        internal static string str922
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str922", resourceCulture);
                return temp;
            }
        }

        internal static string str923
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str923", resourceCulture);
                return temp;
            }
        }

        internal static string str924
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str924", resourceCulture);
                return temp;
            }
        }

        internal static string str925
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str925", resourceCulture);
                return temp;
            }
        }

        internal static string str926
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str926", resourceCulture);
                return temp;
            }
        }

        internal static string str927
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str927", resourceCulture);
                return temp;
            }
        }

        internal static string str928
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str928", resourceCulture);
                return temp;
            }
        }

        internal static string str929
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str929", resourceCulture);
                return temp;
            }
        }

        internal static string str93
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str93", resourceCulture);
                return temp;
            }
        }

        internal static string str930
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str930", resourceCulture);
                return temp;
            }
        }

        internal static string str931
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str931", resourceCulture);
                return temp;
            }
        }

        internal static string str932
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str932", resourceCulture);
                return temp;
            }
        }

        internal static string str933
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str933", resourceCulture);
                return temp;
            }
        }

        internal static string str934
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str934", resourceCulture);
                return temp;
            }
        }

        internal static string str935
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str935", resourceCulture);
                return temp;
            }
        }

        internal static string str936
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str936", resourceCulture);
                return temp;
            }
        }

        internal static string str937
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str937", resourceCulture);
                return temp;
            }
        }

        internal static string str938
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str938", resourceCulture);
                return temp;
            }
        }

        internal static string str939
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str939", resourceCulture);
                return temp;
            }
        }

        internal static string str94
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str94", resourceCulture);
                return temp;
            }
        }

        internal static string str940
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str940", resourceCulture);
                return temp;
            }
        }

        internal static string str941
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str941", resourceCulture);
                return temp;
            }
        }

        internal static string str942
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str942", resourceCulture);
                return temp;
            }
        }

        internal static string str943
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str943", resourceCulture);
                return temp;
            }
        }

        internal static string str944
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str944", resourceCulture);
                return temp;
            }
        }

        internal static string str945
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str945", resourceCulture);
                return temp;
            }
        }

        internal static string str946
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str946", resourceCulture);
                return temp;
            }
        }

        internal static string str947
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str947", resourceCulture);
                return temp;
            }
        }

        internal static string str948
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str948", resourceCulture);
                return temp;
            }
        }

        internal static string str949
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str949", resourceCulture);
                return temp;
            }
        }

        internal static string str95
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str95", resourceCulture);
                return temp;
            }
        }

        internal static string str950
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str950", resourceCulture);
                return temp;
            }
        }

        internal static string str951
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str951", resourceCulture);
                return temp;
            }
        }

        internal static string str952
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str952", resourceCulture);
                return temp;
            }
        }

        internal static string str953
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str953", resourceCulture);
                return temp;
            }
        }

        internal static string str954
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str954", resourceCulture);
                return temp;
            }
        }

        internal static string str955
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str955", resourceCulture);
                return temp;
            }
        }

        internal static string str956
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str956", resourceCulture);
                return temp;
            }
        }

        internal static string str957
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str957", resourceCulture);
                return temp;
            }
        }

        internal static string str958
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str958", resourceCulture);
                return temp;
            }
        }

        internal static string str959
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str959", resourceCulture);
                return temp;
            }
        }

        internal static string str96
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str96", resourceCulture);
                return temp;
            }
        }

        internal static string str960
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str960", resourceCulture);
                return temp;
            }
        }

        internal static string str961
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str961", resourceCulture);
                return temp;
            }
        }

        internal static string str962
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str962", resourceCulture);
                return temp;
            }
        }

        internal static string str963
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str963", resourceCulture);
                return temp;
            }
        }

        internal static string str964
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str964", resourceCulture);
                return temp;
            }
        }

        internal static string str965
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str965", resourceCulture);
                return temp;
            }
        }

        internal static string str966
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str966", resourceCulture);
                return temp;
            }
        }

        internal static string str967
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str967", resourceCulture);
                return temp;
            }
        }

        internal static string str968
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str968", resourceCulture);
                return temp;
            }
        }

        internal static string str969
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str969", resourceCulture);
                return temp;
            }
        }

        internal static string str97
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str97", resourceCulture);
                return temp;
            }
        }

        internal static string str970
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str970", resourceCulture);
                return temp;
            }
        }

        internal static string str971
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str971", resourceCulture);
                return temp;
            }
        }

        internal static string str972
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str972", resourceCulture);
                return temp;
            }
        }

        internal static string str973
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str973", resourceCulture);
                return temp;
            }
        }

        internal static string str974
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str974", resourceCulture);
                return temp;
            }
        }

        internal static string str975
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str975", resourceCulture);
                return temp;
            }
        }

        internal static string str976
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str976", resourceCulture);
                return temp;
            }
        }

        internal static string str977
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str977", resourceCulture);
                return temp;
            }
        }

        internal static string str978
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str978", resourceCulture);
                return temp;
            }
        }

        internal static string str979
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str979", resourceCulture);
                return temp;
            }
        }

        internal static string str98
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str98", resourceCulture);
                return temp;
            }
        }

        internal static string str980
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str980", resourceCulture);
                return temp;
            }
        }

        internal static string str981
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str981", resourceCulture);
                return temp;
            }
        }

        internal static string str982
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str982", resourceCulture);
                return temp;
            }
        }

        internal static string str983
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str983", resourceCulture);
                return temp;
            }
        }

        internal static string str984
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str984", resourceCulture);
                return temp;
            }
        }

        internal static string str985
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str985", resourceCulture);
                return temp;
            }
        }

        internal static string str986
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str986", resourceCulture);
                return temp;
            }
        }

        internal static string str987
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str987", resourceCulture);
                return temp;
            }
        }

        internal static string str988
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str988", resourceCulture);
                return temp;
            }
        }

        internal static string str989
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str989", resourceCulture);
                return temp;
            }
        }

        internal static string str99
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str99", resourceCulture);
                return temp;
            }
        }

        internal static string str990
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str990", resourceCulture);
                return temp;
            }
        }

        internal static string str991
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str991", resourceCulture);
                return temp;
            }
        }

        internal static string str992
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str992", resourceCulture);
                return temp;
            }
        }

        internal static string str993
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str993", resourceCulture);
                return temp;
            }
        }

        internal static string str994
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str994", resourceCulture);
                return temp;
            }
        }

        internal static string str995
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str995", resourceCulture);
                return temp;
            }
        }

        internal static string str996
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str996", resourceCulture);
                return temp;
            }
        }

        internal static string str997
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str997", resourceCulture);
                return temp;
            }
        }

        internal static string str998
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str998", resourceCulture);
                return temp;
            }
        }

        internal static string str999
        {
            get
            {
                global::System.String temp = ResourceManager.GetString("str999", resourceCulture);
                return temp;
            }
        }
    }
}
