using System;

namespace belnonor.componentImpl.PICMICROS.My.Resources
{
    internal sealed partial class Resources
    {

        internal static string str851
        {
            get
            {
                return ResourceManager.GetString("str851", resourceCulture);
            }
        }

        internal static string str852
        {
            get
            {
                return ResourceManager.GetString("str852", resourceCulture);
            }
        }

        internal static string str853
        {
            get
            {
                return ResourceManager.GetString("str853", resourceCulture);
            }
        }

        internal static string str854
        {
            get
            {
                return ResourceManager.GetString("str854", resourceCulture);
            }
        }

        internal static string str855
        {
            get
            {
                return ResourceManager.GetString("str855", resourceCulture);
            }
        }

        internal static string str856
        {
            get
            {
                return ResourceManager.GetString("str856", resourceCulture);
            }
        }

        internal static string str857
        {
            get
            {
                return ResourceManager.GetString("str857", resourceCulture);
            }
        }

        internal static string str858
        {
            get
            {
                return ResourceManager.GetString("str858", resourceCulture);
            }
        }

        internal static string str859
        {
            get
            {
                return ResourceManager.GetString("str859", resourceCulture);
            }
        }

        internal static string str86
        {
            get
            {
                return ResourceManager.GetString("str86", resourceCulture);
            }
        }

        internal static string str860
        {
            get
            {
                return ResourceManager.GetString("str860", resourceCulture);
            }
        }

        internal static string str861
        {
            get
            {
                return ResourceManager.GetString("str861", resourceCulture);
            }
        }

        internal static string str862
        {
            get
            {
                return ResourceManager.GetString("str862", resourceCulture);
            }
        }

        internal static string str863
        {
            get
            {
                return ResourceManager.GetString("str863", resourceCulture);
            }
        }

        internal static string str864
        {
            get
            {
                return ResourceManager.GetString("str864", resourceCulture);
            }
        }

        internal static string str865
        {
            get
            {
                return ResourceManager.GetString("str865", resourceCulture);
            }
        }

        internal static string str866
        {
            get
            {
                return ResourceManager.GetString("str866", resourceCulture);
            }
        }

        internal static string str867
        {
            get
            {
                return ResourceManager.GetString("str867", resourceCulture);
            }
        }

        internal static string str868
        {
            get
            {
                return ResourceManager.GetString("str868", resourceCulture);
            }
        }

        internal static string str869
        {
            get
            {
                return ResourceManager.GetString("str869", resourceCulture);
            }
        }

        internal static string str87
        {
            get
            {
                return ResourceManager.GetString("str87", resourceCulture);
            }
        }

        internal static string str870
        {
            get
            {
                return ResourceManager.GetString("str870", resourceCulture);
            }
        }

        internal static string str871
        {
            get
            {
                return ResourceManager.GetString("str871", resourceCulture);
            }
        }

        internal static string str872
        {
            get
            {
                return ResourceManager.GetString("str872", resourceCulture);
            }
        }

        internal static string str873
        {
            get
            {
                return ResourceManager.GetString("str873", resourceCulture);
            }
        }

        internal static string str874
        {
            get
            {
                return ResourceManager.GetString("str874", resourceCulture);
            }
        }

        internal static string str875
        {
            get
            {
                return ResourceManager.GetString("str875", resourceCulture);
            }
        }

        internal static string str876
        {
            get
            {
                return ResourceManager.GetString("str876", resourceCulture);
            }
        }

        internal static string str877
        {
            get
            {
                return ResourceManager.GetString("str877", resourceCulture);
            }
        }

        internal static string str878
        {
            get
            {
                return ResourceManager.GetString("str878", resourceCulture);
            }
        }

        internal static string str879
        {
            get
            {
                return ResourceManager.GetString("str879", resourceCulture);
            }
        }

        internal static string str88
        {
            get
            {
                return ResourceManager.GetString("str88", resourceCulture);
            }
        }

        internal static string str880
        {
            get
            {
                return ResourceManager.GetString("str880", resourceCulture);
            }
        }

        internal static string str881
        {
            get
            {
                return ResourceManager.GetString("str881", resourceCulture);
            }
        }

        internal static string str882
        {
            get
            {
                return ResourceManager.GetString("str882", resourceCulture);
            }
        }

        internal static string str883
        {
            get
            {
                return ResourceManager.GetString("str883", resourceCulture);
            }
        }

        internal static string str884
        {
            get
            {
                return ResourceManager.GetString("str884", resourceCulture);
            }
        }

        internal static string str885
        {
            get
            {
                return ResourceManager.GetString("str885", resourceCulture);
            }
        }

        internal static string str886
        {
            get
            {
                return ResourceManager.GetString("str886", resourceCulture);
            }
        }

        internal static string str887
        {
            get
            {
                return ResourceManager.GetString("str887", resourceCulture);
            }
        }

        internal static string str888
        {
            get
            {
                return ResourceManager.GetString("str888", resourceCulture);
            }
        }

        internal static string str889
        {
            get
            {
                return ResourceManager.GetString("str889", resourceCulture);
            }
        }

        internal static string str89
        {
            get
            {
                return ResourceManager.GetString("str89", resourceCulture);
            }
        }

        internal static string str890
        {
            get
            {
                return ResourceManager.GetString("str890", resourceCulture);
            }
        }

        internal static string str891
        {
            get
            {
                return ResourceManager.GetString("str891", resourceCulture);
            }
        }

        internal static string str892
        {
            get
            {
                return ResourceManager.GetString("str892", resourceCulture);
            }
        }

        internal static string str893
        {
            get
            {
                return ResourceManager.GetString("str893", resourceCulture);
            }
        }

        internal static string str894
        {
            get
            {
                return ResourceManager.GetString("str894", resourceCulture);
            }
        }

        internal static string str895
        {
            get
            {
                return ResourceManager.GetString("str895", resourceCulture);
            }
        }

        internal static string str896
        {
            get
            {
                return ResourceManager.GetString("str896", resourceCulture);
            }
        }

        internal static string str897
        {
            get
            {
                return ResourceManager.GetString("str897", resourceCulture);
            }
        }

        internal static string str898
        {
            get
            {
                return ResourceManager.GetString("str898", resourceCulture);
            }
        }

        internal static string str899
        {
            get
            {
                return ResourceManager.GetString("str899", resourceCulture);
            }
        }

        internal static string str9
        {
            get
            {
                return ResourceManager.GetString("str9", resourceCulture);
            }
        }

        internal static string str90
        {
            get
            {
                return ResourceManager.GetString("str90", resourceCulture);
            }
        }

        internal static string str900
        {
            get
            {
                return ResourceManager.GetString("str900", resourceCulture);
            }
        }

        internal static string str901
        {
            get
            {
                return ResourceManager.GetString("str901", resourceCulture);
            }
        }

        internal static string str902
        {
            get
            {
                return ResourceManager.GetString("str902", resourceCulture);
            }
        }

        internal static string str903
        {
            get
            {
                return ResourceManager.GetString("str903", resourceCulture);
            }
        }

        internal static string str904
        {
            get
            {
                return ResourceManager.GetString("str904", resourceCulture);
            }
        }

        internal static string str905
        {
            get
            {
                return ResourceManager.GetString("str905", resourceCulture);
            }
        }

        internal static string str906
        {
            get
            {
                return ResourceManager.GetString("str906", resourceCulture);
            }
        }

        internal static string str907
        {
            get
            {
                return ResourceManager.GetString("str907", resourceCulture);
            }
        }

        internal static string str908
        {
            get
            {
                return ResourceManager.GetString("str908", resourceCulture);
            }
        }

        internal static string str909
        {
            get
            {
                return ResourceManager.GetString("str909", resourceCulture);
            }
        }

        internal static string str91
        {
            get
            {
                return ResourceManager.GetString("str91", resourceCulture);
            }
        }

        internal static string str910
        {
            get
            {
                return ResourceManager.GetString("str910", resourceCulture);
            }
        }

        internal static string str911
        {
            get
            {
                return ResourceManager.GetString("str911", resourceCulture);
            }
        }

        internal static string str912
        {
            get
            {
                return ResourceManager.GetString("str912", resourceCulture);
            }
        }

        internal static string str913
        {
            get
            {
                return ResourceManager.GetString("str913", resourceCulture);
            }
        }

        internal static string str914
        {
            get
            {
                return ResourceManager.GetString("str914", resourceCulture);
            }
        }

        internal static string str915
        {
            get
            {
                return ResourceManager.GetString("str915", resourceCulture);
            }
        }

        internal static string str916
        {
            get
            {
                return ResourceManager.GetString("str916", resourceCulture);
            }
        }

        internal static string str917
        {
            get
            {
                return ResourceManager.GetString("str917", resourceCulture);
            }
        }

        internal static string str918
        {
            get
            {
                return ResourceManager.GetString("str918", resourceCulture);
            }
        }

        internal static string str919
        {
            get
            {
                return ResourceManager.GetString("str919", resourceCulture);
            }
        }

        internal static string str92
        {
            get
            {
                return ResourceManager.GetString("str92", resourceCulture);
            }
        }

        internal static string str920
        {
            get
            {
                return ResourceManager.GetString("str920", resourceCulture);
            }
        }

        internal static string str921
        {
            get
            {
                return ResourceManager.GetString("str921", resourceCulture);
            }
        }

        internal static string str922
        {
            get
            {
                return ResourceManager.GetString("str922", resourceCulture);
            }
        }

        internal static string str923
        {
            get
            {
                return ResourceManager.GetString("str923", resourceCulture);
            }
        }

        internal static string str924
        {
            get
            {
                return ResourceManager.GetString("str924", resourceCulture);
            }
        }

        internal static string str925
        {
            get
            {
                return ResourceManager.GetString("str925", resourceCulture);
            }
        }

        internal static string str926
        {
            get
            {
                return ResourceManager.GetString("str926", resourceCulture);
            }
        }

        internal static string str927
        {
            get
            {
                return ResourceManager.GetString("str927", resourceCulture);
            }
        }

        internal static string str928
        {
            get
            {
                return ResourceManager.GetString("str928", resourceCulture);
            }
        }

        internal static string str929
        {
            get
            {
                return ResourceManager.GetString("str929", resourceCulture);
            }
        }

        internal static string str93
        {
            get
            {
                return ResourceManager.GetString("str93", resourceCulture);
            }
        }

        internal static string str930
        {
            get
            {
                return ResourceManager.GetString("str930", resourceCulture);
            }
        }

        internal static string str931
        {
            get
            {
                return ResourceManager.GetString("str931", resourceCulture);
            }
        }

        internal static string str932
        {
            get
            {
                return ResourceManager.GetString("str932", resourceCulture);
            }
        }

        internal static string str933
        {
            get
            {
                return ResourceManager.GetString("str933", resourceCulture);
            }
        }

        internal static string str934
        {
            get
            {
                return ResourceManager.GetString("str934", resourceCulture);
            }
        }

        internal static string str935
        {
            get
            {
                return ResourceManager.GetString("str935", resourceCulture);
            }
        }

        internal static string str936
        {
            get
            {
                return ResourceManager.GetString("str936", resourceCulture);
            }
        }

        internal static string str937
        {
            get
            {
                return ResourceManager.GetString("str937", resourceCulture);
            }
        }

        internal static string str938
        {
            get
            {
                return ResourceManager.GetString("str938", resourceCulture);
            }
        }

        internal static string str939
        {
            get
            {
                return ResourceManager.GetString("str939", resourceCulture);
            }
        }

        internal static string str94
        {
            get
            {
                return ResourceManager.GetString("str94", resourceCulture);
            }
        }

        internal static string str940
        {
            get
            {
                return ResourceManager.GetString("str940", resourceCulture);
            }
        }

        internal static string str941
        {
            get
            {
                return ResourceManager.GetString("str941", resourceCulture);
            }
        }

        internal static string str942
        {
            get
            {
                return ResourceManager.GetString("str942", resourceCulture);
            }
        }

        internal static string str943
        {
            get
            {
                return ResourceManager.GetString("str943", resourceCulture);
            }
        }

        internal static string str944
        {
            get
            {
                return ResourceManager.GetString("str944", resourceCulture);
            }
        }

        internal static string str945
        {
            get
            {
                return ResourceManager.GetString("str945", resourceCulture);
            }
        }

        internal static string str946
        {
            get
            {
                return ResourceManager.GetString("str946", resourceCulture);
            }
        }

        internal static string str947
        {
            get
            {
                return ResourceManager.GetString("str947", resourceCulture);
            }
        }

        internal static string str948
        {
            get
            {
                return ResourceManager.GetString("str948", resourceCulture);
            }
        }

        internal static string str949
        {
            get
            {
                return ResourceManager.GetString("str949", resourceCulture);
            }
        }

        internal static string str95
        {
            get
            {
                return ResourceManager.GetString("str95", resourceCulture);
            }
        }

        internal static string str950
        {
            get
            {
                return ResourceManager.GetString("str950", resourceCulture);
            }
        }

        internal static string str951
        {
            get
            {
                return ResourceManager.GetString("str951", resourceCulture);
            }
        }

        internal static string str952
        {
            get
            {
                return ResourceManager.GetString("str952", resourceCulture);
            }
        }

        internal static string str953
        {
            get
            {
                return ResourceManager.GetString("str953", resourceCulture);
            }
        }

        internal static string str954
        {
            get
            {
                return ResourceManager.GetString("str954", resourceCulture);
            }
        }

        internal static string str955
        {
            get
            {
                return ResourceManager.GetString("str955", resourceCulture);
            }
        }

        internal static string str956
        {
            get
            {
                return ResourceManager.GetString("str956", resourceCulture);
            }
        }

        internal static string str957
        {
            get
            {
                return ResourceManager.GetString("str957", resourceCulture);
            }
        }

        internal static string str958
        {
            get
            {
                return ResourceManager.GetString("str958", resourceCulture);
            }
        }

        internal static string str959
        {
            get
            {
                return ResourceManager.GetString("str959", resourceCulture);
            }
        }

        internal static string str96
        {
            get
            {
                return ResourceManager.GetString("str96", resourceCulture);
            }
        }

        internal static string str960
        {
            get
            {
                return ResourceManager.GetString("str960", resourceCulture);
            }
        }

        internal static string str961
        {
            get
            {
                return ResourceManager.GetString("str961", resourceCulture);
            }
        }

        internal static string str962
        {
            get
            {
                return ResourceManager.GetString("str962", resourceCulture);
            }
        }

        internal static string str963
        {
            get
            {
                return ResourceManager.GetString("str963", resourceCulture);
            }
        }

        internal static string str964
        {
            get
            {
                return ResourceManager.GetString("str964", resourceCulture);
            }
        }

        internal static string str965
        {
            get
            {
                return ResourceManager.GetString("str965", resourceCulture);
            }
        }

        internal static string str966
        {
            get
            {
                return ResourceManager.GetString("str966", resourceCulture);
            }
        }

        internal static string str967
        {
            get
            {
                return ResourceManager.GetString("str967", resourceCulture);
            }
        }

        internal static string str968
        {
            get
            {
                return ResourceManager.GetString("str968", resourceCulture);
            }
        }

        internal static string str969
        {
            get
            {
                return ResourceManager.GetString("str969", resourceCulture);
            }
        }

        internal static string str97
        {
            get
            {
                return ResourceManager.GetString("str97", resourceCulture);
            }
        }

        internal static string str970
        {
            get
            {
                return ResourceManager.GetString("str970", resourceCulture);
            }
        }

        internal static string str971
        {
            get
            {
                return ResourceManager.GetString("str971", resourceCulture);
            }
        }

        internal static string str972
        {
            get
            {
                return ResourceManager.GetString("str972", resourceCulture);
            }
        }

        internal static string str973
        {
            get
            {
                return ResourceManager.GetString("str973", resourceCulture);
            }
        }

        internal static string str974
        {
            get
            {
                return ResourceManager.GetString("str974", resourceCulture);
            }
        }

        internal static string str975
        {
            get
            {
                return ResourceManager.GetString("str975", resourceCulture);
            }
        }

        internal static string str976
        {
            get
            {
                return ResourceManager.GetString("str976", resourceCulture);
            }
        }

        internal static string str977
        {
            get
            {
                return ResourceManager.GetString("str977", resourceCulture);
            }
        }

        internal static string str978
        {
            get
            {
                return ResourceManager.GetString("str978", resourceCulture);
            }
        }

        internal static string str979
        {
            get
            {
                return ResourceManager.GetString("str979", resourceCulture);
            }
        }

        internal static string str98
        {
            get
            {
                return ResourceManager.GetString("str98", resourceCulture);
            }
        }

        internal static string str980
        {
            get
            {
                return ResourceManager.GetString("str980", resourceCulture);
            }
        }

        internal static string str981
        {
            get
            {
                return ResourceManager.GetString("str981", resourceCulture);
            }
        }

        internal static string str982
        {
            get
            {
                return ResourceManager.GetString("str982", resourceCulture);
            }
        }

        internal static string str983
        {
            get
            {
                return ResourceManager.GetString("str983", resourceCulture);
            }
        }

        internal static string str984
        {
            get
            {
                return ResourceManager.GetString("str984", resourceCulture);
            }
        }

        internal static string str985
        {
            get
            {
                return ResourceManager.GetString("str985", resourceCulture);
            }
        }

        internal static string str986
        {
            get
            {
                return ResourceManager.GetString("str986", resourceCulture);
            }
        }

        internal static string str987
        {
            get
            {
                return ResourceManager.GetString("str987", resourceCulture);
            }
        }

        internal static string str988
        {
            get
            {
                return ResourceManager.GetString("str988", resourceCulture);
            }
        }

        internal static string str989
        {
            get
            {
                return ResourceManager.GetString("str989", resourceCulture);
            }
        }

        internal static string str99
        {
            get
            {
                return ResourceManager.GetString("str99", resourceCulture);
            }
        }

        internal static string str990
        {
            get
            {
                return ResourceManager.GetString("str990", resourceCulture);
            }
        }

        internal static string str991
        {
            get
            {
                return ResourceManager.GetString("str991", resourceCulture);
            }
        }

        internal static string str992
        {
            get
            {
                return ResourceManager.GetString("str992", resourceCulture);
            }
        }

        internal static string str993
        {
            get
            {
                return ResourceManager.GetString("str993", resourceCulture);
            }
        }

        internal static string str994
        {
            get
            {
                return ResourceManager.GetString("str994", resourceCulture);
            }
        }

        internal static string str995
        {
            get
            {
                return ResourceManager.GetString("str995", resourceCulture);
            }
        }

        internal static string str996
        {
            get
            {
                return ResourceManager.GetString("str996", resourceCulture);
            }
        }

        internal static string str997
        {
            get
            {
                return ResourceManager.GetString("str997", resourceCulture);
            }
        }

        internal static string str998
        {
            get
            {
                return ResourceManager.GetString("str998", resourceCulture);
            }
        }

        internal static string str999
        {
            get
            {
                return ResourceManager.GetString("str999", resourceCulture);
            }
        }
    }
}
