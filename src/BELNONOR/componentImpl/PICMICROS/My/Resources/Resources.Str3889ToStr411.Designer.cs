namespace belnonor.componentImpl.PICMICROS.My.Resources
{
    internal sealed partial class Resources
    {
        internal static string str3889
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3889", resourceCulture);
                return strReturn;
            }
        }

        internal static string str389
        {
            get
            {
                string strReturn = ResourceManager.GetString("str389", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3890
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3890", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3891
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3891", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3892
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3892", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3893
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3893", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3894
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3894", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3895
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3895", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3896
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3896", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3897
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3897", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3898
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3898", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3899
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3899", resourceCulture);
                return strReturn;
            }
        }

        internal static string str39
        {
            get
            {
                string strReturn = ResourceManager.GetString("str39", resourceCulture);
                return strReturn;
            }
        }

        internal static string str390
        {
            get
            {
                string strReturn = ResourceManager.GetString("str390", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3900
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3900", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3901
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3901", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3902
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3902", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3903
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3903", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3904
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3904", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3905
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3905", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3906
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3906", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3907
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3907", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3908
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3908", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3909
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3909", resourceCulture);
                return strReturn;
            }
        }

        internal static string str391
        {
            get
            {
                string strReturn = ResourceManager.GetString("str391", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3910
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3910", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3911
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3911", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3912
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3912", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3913
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3913", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3914
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3914", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3915
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3915", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3916
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3916", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3917
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3917", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3918
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3918", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3919
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3919", resourceCulture);
                return strReturn;
            }
        }

        internal static string str392
        {
            get
            {
                string strReturn = ResourceManager.GetString("str392", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3920
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3920", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3921
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3921", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3922
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3922", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3923
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3923", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3924
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3924", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3925
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3925", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3926
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3926", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3927
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3927", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3928
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3928", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3929
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3929", resourceCulture);
                return strReturn;
            }
        }

        internal static string str393
        {
            get
            {
                string strReturn = ResourceManager.GetString("str393", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3930
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3930", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3931
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3931", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3932
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3932", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3933
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3933", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3934
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3934", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3935
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3935", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3936
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3936", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3937
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3937", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3938
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3938", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3939
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3939", resourceCulture);
                return strReturn;
            }
        }

        internal static string str394
        {
            get
            {
                string strReturn = ResourceManager.GetString("str394", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3940
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3940", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3941
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3941", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3942
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3942", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3943
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3943", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3944
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3944", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3945
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3945", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3946
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3946", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3947
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3947", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3948
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3948", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3949
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3949", resourceCulture);
                return strReturn;
            }
        }

        internal static string str395
        {
            get
            {
                string strReturn = ResourceManager.GetString("str395", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3950
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3950", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3951
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3951", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3952
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3952", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3953
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3953", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3954
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3954", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3955
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3955", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3956
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3956", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3957
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3957", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3958
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3958", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3959
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3959", resourceCulture);
                return strReturn;
            }
        }

        internal static string str396
        {
            get
            {
                string strReturn = ResourceManager.GetString("str396", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3960
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3960", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3961
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3961", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3962
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3962", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3963
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3963", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3964
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3964", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3965
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3965", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3966
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3966", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3967
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3967", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3968
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3968", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3969
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3969", resourceCulture);
                return strReturn;
            }
        }

        internal static string str397
        {
            get
            {
                string strReturn = ResourceManager.GetString("str397", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3970
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3970", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3971
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3971", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3972
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3972", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3973
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3973", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3974
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3974", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3975
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3975", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3976
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3976", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3977
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3977", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3978
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3978", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3979
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3979", resourceCulture);
                return strReturn;
            }
        }

        internal static string str398
        {
            get
            {
                string strReturn = ResourceManager.GetString("str398", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3980
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3980", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3981
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3981", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3982
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3982", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3983
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3983", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3984
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3984", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3985
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3985", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3986
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3986", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3987
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3987", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3988
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3988", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3989
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3989", resourceCulture);
                return strReturn;
            }
        }

        internal static string str399
        {
            get
            {
                string strReturn = ResourceManager.GetString("str399", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3990
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3990", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3991
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3991", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3992
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3992", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3993
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3993", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3994
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3994", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3995
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3995", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3996
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3996", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3997
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3997", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3998
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3998", resourceCulture);
                return strReturn;
            }
        }

        internal static string str3999
        {
            get
            {
                string strReturn = ResourceManager.GetString("str3999", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4", resourceCulture);
                return strReturn;
            }
        }

        internal static string str40
        {
            get
            {
                string strReturn = ResourceManager.GetString("str40", resourceCulture);
                return strReturn;
            }
        }

        internal static string str400
        {
            get
            {
                string strReturn = ResourceManager.GetString("str400", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4000
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4000", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4001
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4001", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4002
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4002", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4003
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4003", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4004
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4004", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4005
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4005", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4006
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4006", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4007
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4007", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4008
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4008", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4009
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4009", resourceCulture);
                return strReturn;
            }
        }

        internal static string str401
        {
            get
            {
                string strReturn = ResourceManager.GetString("str401", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4010
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4010", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4011
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4011", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4012
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4012", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4013
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4013", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4014
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4014", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4015
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4015", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4016
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4016", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4017
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4017", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4018
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4018", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4019
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4019", resourceCulture);
                return strReturn;
            }
        }

        internal static string str402
        {
            get
            {
                string strReturn = ResourceManager.GetString("str402", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4020
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4020", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4021
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4021", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4022
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4022", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4023
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4023", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4024
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4024", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4025
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4025", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4026
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4026", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4027
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4027", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4028
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4028", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4029
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4029", resourceCulture);
                return strReturn;
            }
        }

        internal static string str403
        {
            get
            {
                string strReturn = ResourceManager.GetString("str403", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4030
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4030", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4031
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4031", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4032
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4032", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4033
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4033", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4034
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4034", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4035
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4035", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4036
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4036", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4037
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4037", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4038
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4038", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4039
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4039", resourceCulture);
                return strReturn;
            }
        }

        internal static string str404
        {
            get
            {
                string strReturn = ResourceManager.GetString("str404", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4040
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4040", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4041
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4041", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4042
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4042", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4043
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4043", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4044
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4044", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4045
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4045", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4046
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4046", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4047
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4047", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4048
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4048", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4049
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4049", resourceCulture);
                return strReturn;
            }
        }

        internal static string str405
        {
            get
            {
                string strReturn = ResourceManager.GetString("str405", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4050
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4050", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4051
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4051", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4052
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4052", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4053
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4053", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4054
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4054", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4055
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4055", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4056
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4056", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4057
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4057", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4058
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4058", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4059
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4059", resourceCulture);
                return strReturn;
            }
        }

        internal static string str406
        {
            get
            {
                string strReturn = ResourceManager.GetString("str406", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4060
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4060", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4061
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4061", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4062
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4062", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4063
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4063", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4064
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4064", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4065
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4065", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4066
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4066", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4067
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4067", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4068
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4068", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4069
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4069", resourceCulture);
                return strReturn;
            }
        }

        internal static string str407
        {
            get
            {
                string strReturn = ResourceManager.GetString("str407", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4070
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4070", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4071
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4071", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4072
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4072", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4073
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4073", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4074
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4074", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4075
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4075", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4076
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4076", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4077
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4077", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4078
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4078", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4079
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4079", resourceCulture);
                return strReturn;
            }
        }

        internal static string str408
        {
            get
            {
                string strReturn = ResourceManager.GetString("str408", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4080
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4080", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4081
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4081", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4082
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4082", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4083
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4083", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4084
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4084", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4085
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4085", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4086
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4086", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4087
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4087", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4088
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4088", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4089
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4089", resourceCulture);
                return strReturn;
            }
        }

        internal static string str409
        {
            get
            {
                string strReturn = ResourceManager.GetString("str409", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4090
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4090", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4091
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4091", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4092
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4092", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4093
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4093", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4094
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4094", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4095
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4095", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4096
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4096", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4097
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4097", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4098
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4098", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4099
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4099", resourceCulture);
                return strReturn;
            }
        }

        internal static string str41
        {
            get
            {
                string strReturn = ResourceManager.GetString("str41", resourceCulture);
                return strReturn;
            }
        }

        internal static string str410
        {
            get
            {
                string strReturn = ResourceManager.GetString("str410", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4100
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4100", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4101
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4101", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4102
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4102", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4103
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4103", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4104
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4104", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4105
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4105", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4106
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4106", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4107
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4107", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4108
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4108", resourceCulture);
                return strReturn;
            }
        }

        internal static string str4109
        {
            get
            {
                string strReturn = ResourceManager.GetString("str4109", resourceCulture);
                return strReturn;
            }
        }

        internal static string str411
        {
            get
            {
                string strReturn = ResourceManager.GetString("str411", resourceCulture);
                return strReturn;
            }
        }
    }
}
