namespace belnonor.componentImpl.PICMICROS.My.Resources
{
    internal sealed partial class Resources
    {
        internal static string str3889
        {
            get
            {
                return ResourceManager.GetString("str3889", resourceCulture);
            }
        }

        internal static string str389
        {
            get
            {
                return ResourceManager.GetString("str389", resourceCulture);
            }
        }

        internal static string str3890
        {
            get
            {
                return ResourceManager.GetString("str3890", resourceCulture);
            }
        }

        internal static string str3891
        {
            get
            {
                return ResourceManager.GetString("str3891", resourceCulture);
            }
        }

        internal static string str3892
        {
            get
            {
                return ResourceManager.GetString("str3892", resourceCulture);
            }
        }

        internal static string str3893
        {
            get
            {
                return ResourceManager.GetString("str3893", resourceCulture);
            }
        }

        internal static string str3894
        {
            get
            {
                return ResourceManager.GetString("str3894", resourceCulture);
            }
        }

        internal static string str3895
        {
            get
            {
                return ResourceManager.GetString("str3895", resourceCulture);
            }
        }

        internal static string str3896
        {
            get
            {
                return ResourceManager.GetString("str3896", resourceCulture);
            }
        }

        internal static string str3897
        {
            get
            {
                return ResourceManager.GetString("str3897", resourceCulture);
            }
        }

        internal static string str3898
        {
            get
            {
                return ResourceManager.GetString("str3898", resourceCulture);
            }
        }

        internal static string str3899
        {
            get
            {
                return ResourceManager.GetString("str3899", resourceCulture);
            }
        }

        internal static string str39
        {
            get
            {
                return ResourceManager.GetString("str39", resourceCulture);
            }
        }

        internal static string str390
        {
            get
            {
                return ResourceManager.GetString("str390", resourceCulture);
            }
        }

        internal static string str3900
        {
            get
            {
                return ResourceManager.GetString("str3900", resourceCulture);
            }
        }

        internal static string str3901
        {
            get
            {
                return ResourceManager.GetString("str3901", resourceCulture);
            }
        }

        internal static string str3902
        {
            get
            {
                return ResourceManager.GetString("str3902", resourceCulture);
            }
        }

        internal static string str3903
        {
            get
            {
                return ResourceManager.GetString("str3903", resourceCulture);
            }
        }

        internal static string str3904
        {
            get
            {
                return ResourceManager.GetString("str3904", resourceCulture);
            }
        }

        internal static string str3905
        {
            get
            {
                return ResourceManager.GetString("str3905", resourceCulture);
            }
        }

        internal static string str3906
        {
            get
            {
                return ResourceManager.GetString("str3906", resourceCulture);
            }
        }

        internal static string str3907
        {
            get
            {
                return ResourceManager.GetString("str3907", resourceCulture);
            }
        }

        internal static string str3908
        {
            get
            {
                return ResourceManager.GetString("str3908", resourceCulture);
            }
        }

        internal static string str3909
        {
            get
            {
                return ResourceManager.GetString("str3909", resourceCulture);
            }
        }

        internal static string str391
        {
            get
            {
                return ResourceManager.GetString("str391", resourceCulture);
            }
        }

        internal static string str3910
        {
            get
            {
                return ResourceManager.GetString("str3910", resourceCulture);
            }
        }

        internal static string str3911
        {
            get
            {
                return ResourceManager.GetString("str3911", resourceCulture);
            }
        }

        internal static string str3912
        {
            get
            {
                return ResourceManager.GetString("str3912", resourceCulture);
            }
        }

        internal static string str3913
        {
            get
            {
                return ResourceManager.GetString("str3913", resourceCulture);
            }
        }

        internal static string str3914
        {
            get
            {
                return ResourceManager.GetString("str3914", resourceCulture);
            }
        }

        internal static string str3915
        {
            get
            {
                return ResourceManager.GetString("str3915", resourceCulture);
            }
        }

        internal static string str3916
        {
            get
            {
                return ResourceManager.GetString("str3916", resourceCulture);
            }
        }

        internal static string str3917
        {
            get
            {
                return ResourceManager.GetString("str3917", resourceCulture);
            }
        }

        internal static string str3918
        {
            get
            {
                return ResourceManager.GetString("str3918", resourceCulture);
            }
        }

        internal static string str3919
        {
            get
            {
                return ResourceManager.GetString("str3919", resourceCulture);
            }
        }

        internal static string str392
        {
            get
            {
                return ResourceManager.GetString("str392", resourceCulture);
            }
        }

        internal static string str3920
        {
            get
            {
                return ResourceManager.GetString("str3920", resourceCulture);
            }
        }

        internal static string str3921
        {
            get
            {
                return ResourceManager.GetString("str3921", resourceCulture);
            }
        }

        internal static string str3922
        {
            get
            {
                return ResourceManager.GetString("str3922", resourceCulture);
            }
        }

        internal static string str3923
        {
            get
            {
                return ResourceManager.GetString("str3923", resourceCulture);
            }
        }

        internal static string str3924
        {
            get
            {
                return ResourceManager.GetString("str3924", resourceCulture);
            }
        }

        internal static string str3925
        {
            get
            {
                return ResourceManager.GetString("str3925", resourceCulture);
            }
        }

        internal static string str3926
        {
            get
            {
                return ResourceManager.GetString("str3926", resourceCulture);
            }
        }

        internal static string str3927
        {
            get
            {
                return ResourceManager.GetString("str3927", resourceCulture);
            }
        }

        internal static string str3928
        {
            get
            {
                return ResourceManager.GetString("str3928", resourceCulture);
            }
        }

        internal static string str3929
        {
            get
            {
                return ResourceManager.GetString("str3929", resourceCulture);
            }
        }

        internal static string str393
        {
            get
            {
                return ResourceManager.GetString("str393", resourceCulture);
            }
        }

        internal static string str3930
        {
            get
            {
                return ResourceManager.GetString("str3930", resourceCulture);
            }
        }

        internal static string str3931
        {
            get
            {
                return ResourceManager.GetString("str3931", resourceCulture);
            }
        }

        internal static string str3932
        {
            get
            {
                return ResourceManager.GetString("str3932", resourceCulture);
            }
        }

        internal static string str3933
        {
            get
            {
                return ResourceManager.GetString("str3933", resourceCulture);
            }
        }

        internal static string str3934
        {
            get
            {
                return ResourceManager.GetString("str3934", resourceCulture);
            }
        }

        internal static string str3935
        {
            get
            {
                return ResourceManager.GetString("str3935", resourceCulture);
            }
        }

        internal static string str3936
        {
            get
            {
                return ResourceManager.GetString("str3936", resourceCulture);
            }
        }

        internal static string str3937
        {
            get
            {
                return ResourceManager.GetString("str3937", resourceCulture);
            }
        }

        internal static string str3938
        {
            get
            {
                return ResourceManager.GetString("str3938", resourceCulture);
            }
        }

        internal static string str3939
        {
            get
            {
                return ResourceManager.GetString("str3939", resourceCulture);
            }
        }

        internal static string str394
        {
            get
            {
                return ResourceManager.GetString("str394", resourceCulture);
            }
        }

        internal static string str3940
        {
            get
            {
                return ResourceManager.GetString("str3940", resourceCulture);
            }
        }

        internal static string str3941
        {
            get
            {
                return ResourceManager.GetString("str3941", resourceCulture);
            }
        }

        internal static string str3942
        {
            get
            {
                return ResourceManager.GetString("str3942", resourceCulture);
            }
        }

        internal static string str3943
        {
            get
            {
                return ResourceManager.GetString("str3943", resourceCulture);
            }
        }

        internal static string str3944
        {
            get
            {
                return ResourceManager.GetString("str3944", resourceCulture);
            }
        }

        internal static string str3945
        {
            get
            {
                return ResourceManager.GetString("str3945", resourceCulture);
            }
        }

        internal static string str3946
        {
            get
            {
                return ResourceManager.GetString("str3946", resourceCulture);
            }
        }

        internal static string str3947
        {
            get
            {
                return ResourceManager.GetString("str3947", resourceCulture);
            }
        }

        internal static string str3948
        {
            get
            {
                return ResourceManager.GetString("str3948", resourceCulture);
            }
        }

        internal static string str3949
        {
            get
            {
                return ResourceManager.GetString("str3949", resourceCulture);
            }
        }

        internal static string str395
        {
            get
            {
                return ResourceManager.GetString("str395", resourceCulture);
            }
        }

        internal static string str3950
        {
            get
            {
                return ResourceManager.GetString("str3950", resourceCulture);
            }
        }

        internal static string str3951
        {
            get
            {
                return ResourceManager.GetString("str3951", resourceCulture);
            }
        }

        internal static string str3952
        {
            get
            {
                return ResourceManager.GetString("str3952", resourceCulture);
            }
        }

        internal static string str3953
        {
            get
            {
                return ResourceManager.GetString("str3953", resourceCulture);
            }
        }

        internal static string str3954
        {
            get
            {
                return ResourceManager.GetString("str3954", resourceCulture);
            }
        }

        internal static string str3955
        {
            get
            {
                return ResourceManager.GetString("str3955", resourceCulture);
            }
        }

        internal static string str3956
        {
            get
            {
                return ResourceManager.GetString("str3956", resourceCulture);
            }
        }

        internal static string str3957
        {
            get
            {
                return ResourceManager.GetString("str3957", resourceCulture);
            }
        }

        internal static string str3958
        {
            get
            {
                return ResourceManager.GetString("str3958", resourceCulture);
            }
        }

        internal static string str3959
        {
            get
            {
                return ResourceManager.GetString("str3959", resourceCulture);
            }
        }

        internal static string str396
        {
            get
            {
                return ResourceManager.GetString("str396", resourceCulture);
            }
        }

        internal static string str3960
        {
            get
            {
                return ResourceManager.GetString("str3960", resourceCulture);
            }
        }

        internal static string str3961
        {
            get
            {
                return ResourceManager.GetString("str3961", resourceCulture);
            }
        }

        internal static string str3962
        {
            get
            {
                return ResourceManager.GetString("str3962", resourceCulture);
            }
        }

        internal static string str3963
        {
            get
            {
                return ResourceManager.GetString("str3963", resourceCulture);
            }
        }

        internal static string str3964
        {
            get
            {
                return ResourceManager.GetString("str3964", resourceCulture);
            }
        }

        internal static string str3965
        {
            get
            {
                return ResourceManager.GetString("str3965", resourceCulture);
            }
        }

        internal static string str3966
        {
            get
            {
                return ResourceManager.GetString("str3966", resourceCulture);
            }
        }

        internal static string str3967
        {
            get
            {
                return ResourceManager.GetString("str3967", resourceCulture);
            }
        }

        internal static string str3968
        {
            get
            {
                return ResourceManager.GetString("str3968", resourceCulture);
            }
        }

        internal static string str3969
        {
            get
            {
                return ResourceManager.GetString("str3969", resourceCulture);
            }
        }

        internal static string str397
        {
            get
            {
                return ResourceManager.GetString("str397", resourceCulture);
            }
        }

        internal static string str3970
        {
            get
            {
                return ResourceManager.GetString("str3970", resourceCulture);
            }
        }

        internal static string str3971
        {
            get
            {
                return ResourceManager.GetString("str3971", resourceCulture);
            }
        }

        internal static string str3972
        {
            get
            {
                return ResourceManager.GetString("str3972", resourceCulture);
            }
        }

        internal static string str3973
        {
            get
            {
                return ResourceManager.GetString("str3973", resourceCulture);
            }
        }

        internal static string str3974
        {
            get
            {
                return ResourceManager.GetString("str3974", resourceCulture);
            }
        }

        internal static string str3975
        {
            get
            {
                return ResourceManager.GetString("str3975", resourceCulture);
            }
        }

        internal static string str3976
        {
            get
            {
                return ResourceManager.GetString("str3976", resourceCulture);
            }
        }

        internal static string str3977
        {
            get
            {
                return ResourceManager.GetString("str3977", resourceCulture);
            }
        }

        internal static string str3978
        {
            get
            {
                return ResourceManager.GetString("str3978", resourceCulture);
            }
        }

        internal static string str3979
        {
            get
            {
                return ResourceManager.GetString("str3979", resourceCulture);
            }
        }

        internal static string str398
        {
            get
            {
                return ResourceManager.GetString("str398", resourceCulture);
            }
        }

        internal static string str3980
        {
            get
            {
                return ResourceManager.GetString("str3980", resourceCulture);
            }
        }

        internal static string str3981
        {
            get
            {
                return ResourceManager.GetString("str3981", resourceCulture);
            }
        }

        internal static string str3982
        {
            get
            {
                return ResourceManager.GetString("str3982", resourceCulture);
            }
        }

        internal static string str3983
        {
            get
            {
                return ResourceManager.GetString("str3983", resourceCulture);
            }
        }

        internal static string str3984
        {
            get
            {
                return ResourceManager.GetString("str3984", resourceCulture);
            }
        }

        internal static string str3985
        {
            get
            {
                return ResourceManager.GetString("str3985", resourceCulture);
            }
        }

        internal static string str3986
        {
            get
            {
                return ResourceManager.GetString("str3986", resourceCulture);
            }
        }

        internal static string str3987
        {
            get
            {
                return ResourceManager.GetString("str3987", resourceCulture);
            }
        }

        internal static string str3988
        {
            get
            {
                return ResourceManager.GetString("str3988", resourceCulture);
            }
        }

        internal static string str3989
        {
            get
            {
                return ResourceManager.GetString("str3989", resourceCulture);
            }
        }

        internal static string str399
        {
            get
            {
                return ResourceManager.GetString("str399", resourceCulture);
            }
        }

        internal static string str3990
        {
            get
            {
                return ResourceManager.GetString("str3990", resourceCulture);
            }
        }

        internal static string str3991
        {
            get
            {
                return ResourceManager.GetString("str3991", resourceCulture);
            }
        }

        internal static string str3992
        {
            get
            {
                return ResourceManager.GetString("str3992", resourceCulture);
            }
        }

        internal static string str3993
        {
            get
            {
                return ResourceManager.GetString("str3993", resourceCulture);
            }
        }

        internal static string str3994
        {
            get
            {
                return ResourceManager.GetString("str3994", resourceCulture);
            }
        }

        internal static string str3995
        {
            get
            {
                return ResourceManager.GetString("str3995", resourceCulture);
            }
        }

        internal static string str3996
        {
            get
            {
                return ResourceManager.GetString("str3996", resourceCulture);
            }
        }

        internal static string str3997
        {
            get
            {
                return ResourceManager.GetString("str3997", resourceCulture);
            }
        }

        internal static string str3998
        {
            get
            {
                return ResourceManager.GetString("str3998", resourceCulture);
            }
        }

        internal static string str3999
        {
            get
            {
                return ResourceManager.GetString("str3999", resourceCulture);
            }
        }

        internal static string str4
        {
            get
            {
                return ResourceManager.GetString("str4", resourceCulture);
            }
        }

        internal static string str40
        {
            get
            {
                return ResourceManager.GetString("str40", resourceCulture);
            }
        }

        internal static string str400
        {
            get
            {
                return ResourceManager.GetString("str400", resourceCulture);
            }
        }

        internal static string str4000
        {
            get
            {
                return ResourceManager.GetString("str4000", resourceCulture);
            }
        }

        internal static string str4001
        {
            get
            {
                return ResourceManager.GetString("str4001", resourceCulture);
            }
        }

        internal static string str4002
        {
            get
            {
                return ResourceManager.GetString("str4002", resourceCulture);
            }
        }

        internal static string str4003
        {
            get
            {
                return ResourceManager.GetString("str4003", resourceCulture);
            }
        }

        internal static string str4004
        {
            get
            {
                return ResourceManager.GetString("str4004", resourceCulture);
            }
        }

        internal static string str4005
        {
            get
            {
                return ResourceManager.GetString("str4005", resourceCulture);
            }
        }

        internal static string str4006
        {
            get
            {
                return ResourceManager.GetString("str4006", resourceCulture);
            }
        }

        internal static string str4007
        {
            get
            {
                return ResourceManager.GetString("str4007", resourceCulture);
            }
        }

        internal static string str4008
        {
            get
            {
                return ResourceManager.GetString("str4008", resourceCulture);
            }
        }

        internal static string str4009
        {
            get
            {
                return ResourceManager.GetString("str4009", resourceCulture);
            }
        }

        internal static string str401
        {
            get
            {
                return ResourceManager.GetString("str401", resourceCulture);
            }
        }

        internal static string str4010
        {
            get
            {
                return ResourceManager.GetString("str4010", resourceCulture);
            }
        }

        internal static string str4011
        {
            get
            {
                return ResourceManager.GetString("str4011", resourceCulture);
            }
        }

        internal static string str4012
        {
            get
            {
                return ResourceManager.GetString("str4012", resourceCulture);
            }
        }

        internal static string str4013
        {
            get
            {
                return ResourceManager.GetString("str4013", resourceCulture);
            }
        }

        internal static string str4014
        {
            get
            {
                return ResourceManager.GetString("str4014", resourceCulture);
            }
        }

        internal static string str4015
        {
            get
            {
                return ResourceManager.GetString("str4015", resourceCulture);
            }
        }

        internal static string str4016
        {
            get
            {
                return ResourceManager.GetString("str4016", resourceCulture);
            }
        }

        internal static string str4017
        {
            get
            {
                return ResourceManager.GetString("str4017", resourceCulture);
            }
        }

        internal static string str4018
        {
            get
            {
                return ResourceManager.GetString("str4018", resourceCulture);
            }
        }

        internal static string str4019
        {
            get
            {
                return ResourceManager.GetString("str4019", resourceCulture);
            }
        }

        internal static string str402
        {
            get
            {
                return ResourceManager.GetString("str402", resourceCulture);
            }
        }

        internal static string str4020
        {
            get
            {
                return ResourceManager.GetString("str4020", resourceCulture);
            }
        }

        internal static string str4021
        {
            get
            {
                return ResourceManager.GetString("str4021", resourceCulture);
            }
        }

        internal static string str4022
        {
            get
            {
                return ResourceManager.GetString("str4022", resourceCulture);
            }
        }

        internal static string str4023
        {
            get
            {
                return ResourceManager.GetString("str4023", resourceCulture);
            }
        }

        internal static string str4024
        {
            get
            {
                return ResourceManager.GetString("str4024", resourceCulture);
            }
        }

        internal static string str4025
        {
            get
            {
                return ResourceManager.GetString("str4025", resourceCulture);
            }
        }

        internal static string str4026
        {
            get
            {
                return ResourceManager.GetString("str4026", resourceCulture);
            }
        }

        internal static string str4027
        {
            get
            {
                return ResourceManager.GetString("str4027", resourceCulture);
            }
        }

        internal static string str4028
        {
            get
            {
                return ResourceManager.GetString("str4028", resourceCulture);
            }
        }

        internal static string str4029
        {
            get
            {
                return ResourceManager.GetString("str4029", resourceCulture);
            }
        }

        internal static string str403
        {
            get
            {
                return ResourceManager.GetString("str403", resourceCulture);
            }
        }

        internal static string str4030
        {
            get
            {
                return ResourceManager.GetString("str4030", resourceCulture);
            }
        }

        internal static string str4031
        {
            get
            {
                return ResourceManager.GetString("str4031", resourceCulture);
            }
        }

        internal static string str4032
        {
            get
            {
                return ResourceManager.GetString("str4032", resourceCulture);
            }
        }

        internal static string str4033
        {
            get
            {
                return ResourceManager.GetString("str4033", resourceCulture);
            }
        }

        internal static string str4034
        {
            get
            {
                return ResourceManager.GetString("str4034", resourceCulture);
            }
        }

        internal static string str4035
        {
            get
            {
                return ResourceManager.GetString("str4035", resourceCulture);
            }
        }

        internal static string str4036
        {
            get
            {
                return ResourceManager.GetString("str4036", resourceCulture);
            }
        }

        internal static string str4037
        {
            get
            {
                return ResourceManager.GetString("str4037", resourceCulture);
            }
        }

        internal static string str4038
        {
            get
            {
                return ResourceManager.GetString("str4038", resourceCulture);
            }
        }

        internal static string str4039
        {
            get
            {
                return ResourceManager.GetString("str4039", resourceCulture);
            }
        }

        internal static string str404
        {
            get
            {
                return ResourceManager.GetString("str404", resourceCulture);
            }
        }

        internal static string str4040
        {
            get
            {
                return ResourceManager.GetString("str4040", resourceCulture);
            }
        }

        internal static string str4041
        {
            get
            {
                return ResourceManager.GetString("str4041", resourceCulture);
            }
        }

        internal static string str4042
        {
            get
            {
                return ResourceManager.GetString("str4042", resourceCulture);
            }
        }

        internal static string str4043
        {
            get
            {
                return ResourceManager.GetString("str4043", resourceCulture);
            }
        }

        internal static string str4044
        {
            get
            {
                return ResourceManager.GetString("str4044", resourceCulture);
            }
        }

        internal static string str4045
        {
            get
            {
                return ResourceManager.GetString("str4045", resourceCulture);
            }
        }

        internal static string str4046
        {
            get
            {
                return ResourceManager.GetString("str4046", resourceCulture);
            }
        }

        internal static string str4047
        {
            get
            {
                return ResourceManager.GetString("str4047", resourceCulture);
            }
        }

        internal static string str4048
        {
            get
            {
                return ResourceManager.GetString("str4048", resourceCulture);
            }
        }

        internal static string str4049
        {
            get
            {
                return ResourceManager.GetString("str4049", resourceCulture);
            }
        }

        internal static string str405
        {
            get
            {
                return ResourceManager.GetString("str405", resourceCulture);
            }
        }

        internal static string str4050
        {
            get
            {
                return ResourceManager.GetString("str4050", resourceCulture);
            }
        }

        internal static string str4051
        {
            get
            {
                return ResourceManager.GetString("str4051", resourceCulture);
            }
        }

        internal static string str4052
        {
            get
            {
                return ResourceManager.GetString("str4052", resourceCulture);
            }
        }

        internal static string str4053
        {
            get
            {
                return ResourceManager.GetString("str4053", resourceCulture);
            }
        }

        internal static string str4054
        {
            get
            {
                return ResourceManager.GetString("str4054", resourceCulture);
            }
        }

        internal static string str4055
        {
            get
            {
                return ResourceManager.GetString("str4055", resourceCulture);
            }
        }

        internal static string str4056
        {
            get
            {
                return ResourceManager.GetString("str4056", resourceCulture);
            }
        }

        internal static string str4057
        {
            get
            {
                return ResourceManager.GetString("str4057", resourceCulture);
            }
        }

        internal static string str4058
        {
            get
            {
                return ResourceManager.GetString("str4058", resourceCulture);
            }
        }

        internal static string str4059
        {
            get
            {
                return ResourceManager.GetString("str4059", resourceCulture);
            }
        }

        internal static string str406
        {
            get
            {
                return ResourceManager.GetString("str406", resourceCulture);
            }
        }

        internal static string str4060
        {
            get
            {
                return ResourceManager.GetString("str4060", resourceCulture);
            }
        }

        internal static string str4061
        {
            get
            {
                return ResourceManager.GetString("str4061", resourceCulture);
            }
        }

        internal static string str4062
        {
            get
            {
                return ResourceManager.GetString("str4062", resourceCulture);
            }
        }

        internal static string str4063
        {
            get
            {
                return ResourceManager.GetString("str4063", resourceCulture);
            }
        }

        internal static string str4064
        {
            get
            {
                return ResourceManager.GetString("str4064", resourceCulture);
            }
        }

        internal static string str4065
        {
            get
            {
                return ResourceManager.GetString("str4065", resourceCulture);
            }
        }

        internal static string str4066
        {
            get
            {
                return ResourceManager.GetString("str4066", resourceCulture);
            }
        }

        internal static string str4067
        {
            get
            {
                return ResourceManager.GetString("str4067", resourceCulture);
            }
        }

        internal static string str4068
        {
            get
            {
                return ResourceManager.GetString("str4068", resourceCulture);
            }
        }

        internal static string str4069
        {
            get
            {
                return ResourceManager.GetString("str4069", resourceCulture);
            }
        }

        internal static string str407
        {
            get
            {
                return ResourceManager.GetString("str407", resourceCulture);
            }
        }

        internal static string str4070
        {
            get
            {
                return ResourceManager.GetString("str4070", resourceCulture);
            }
        }

        internal static string str4071
        {
            get
            {
                return ResourceManager.GetString("str4071", resourceCulture);
            }
        }

        internal static string str4072
        {
            get
            {
                return ResourceManager.GetString("str4072", resourceCulture);
            }
        }

        internal static string str4073
        {
            get
            {
                return ResourceManager.GetString("str4073", resourceCulture);
            }
        }

        internal static string str4074
        {
            get
            {
                return ResourceManager.GetString("str4074", resourceCulture);
            }
        }

        internal static string str4075
        {
            get
            {
                return ResourceManager.GetString("str4075", resourceCulture);
            }
        }

        internal static string str4076
        {
            get
            {
                return ResourceManager.GetString("str4076", resourceCulture);
            }
        }

        internal static string str4077
        {
            get
            {
                return ResourceManager.GetString("str4077", resourceCulture);
            }
        }

        internal static string str4078
        {
            get
            {
                return ResourceManager.GetString("str4078", resourceCulture);
            }
        }

        internal static string str4079
        {
            get
            {
                return ResourceManager.GetString("str4079", resourceCulture);
            }
        }

        internal static string str408
        {
            get
            {
                return ResourceManager.GetString("str408", resourceCulture);
            }
        }

        internal static string str4080
        {
            get
            {
                return ResourceManager.GetString("str4080", resourceCulture);
            }
        }

        internal static string str4081
        {
            get
            {
                return ResourceManager.GetString("str4081", resourceCulture);
            }
        }

        internal static string str4082
        {
            get
            {
                return ResourceManager.GetString("str4082", resourceCulture);
            }
        }

        internal static string str4083
        {
            get
            {
                return ResourceManager.GetString("str4083", resourceCulture);
            }
        }

        internal static string str4084
        {
            get
            {
                return ResourceManager.GetString("str4084", resourceCulture);
            }
        }

        internal static string str4085
        {
            get
            {
                return ResourceManager.GetString("str4085", resourceCulture);
            }
        }

        internal static string str4086
        {
            get
            {
                return ResourceManager.GetString("str4086", resourceCulture);
            }
        }

        internal static string str4087
        {
            get
            {
                return ResourceManager.GetString("str4087", resourceCulture);
            }
        }

        internal static string str4088
        {
            get
            {
                return ResourceManager.GetString("str4088", resourceCulture);
            }
        }

        internal static string str4089
        {
            get
            {
                return ResourceManager.GetString("str4089", resourceCulture);
            }
        }

        internal static string str409
        {
            get
            {
                return ResourceManager.GetString("str409", resourceCulture);
            }
        }

        internal static string str4090
        {
            get
            {
                return ResourceManager.GetString("str4090", resourceCulture);
            }
        }

        internal static string str4091
        {
            get
            {
                return ResourceManager.GetString("str4091", resourceCulture);
            }
        }

        internal static string str4092
        {
            get
            {
                return ResourceManager.GetString("str4092", resourceCulture);
            }
        }

        internal static string str4093
        {
            get
            {
                return ResourceManager.GetString("str4093", resourceCulture);
            }
        }

        internal static string str4094
        {
            get
            {
                return ResourceManager.GetString("str4094", resourceCulture);
            }
        }

        internal static string str4095
        {
            get
            {
                return ResourceManager.GetString("str4095", resourceCulture);
            }
        }

        internal static string str4096
        {
            get
            {
                return ResourceManager.GetString("str4096", resourceCulture);
            }
        }

        internal static string str4097
        {
            get
            {
                return ResourceManager.GetString("str4097", resourceCulture);
            }
        }

        internal static string str4098
        {
            get
            {
                return ResourceManager.GetString("str4098", resourceCulture);
            }
        }

        internal static string str4099
        {
            get
            {
                return ResourceManager.GetString("str4099", resourceCulture);
            }
        }

        internal static string str41
        {
            get
            {
                return ResourceManager.GetString("str41", resourceCulture);
            }
        }

        internal static string str410
        {
            get
            {
                return ResourceManager.GetString("str410", resourceCulture);
            }
        }

        internal static string str4100
        {
            get
            {
                return ResourceManager.GetString("str4100", resourceCulture);
            }
        }

        internal static string str4101
        {
            get
            {
                return ResourceManager.GetString("str4101", resourceCulture);
            }
        }

        internal static string str4102
        {
            get
            {
                return ResourceManager.GetString("str4102", resourceCulture);
            }
        }

        internal static string str4103
        {
            get
            {
                return ResourceManager.GetString("str4103", resourceCulture);
            }
        }

        internal static string str4104
        {
            get
            {
                return ResourceManager.GetString("str4104", resourceCulture);
            }
        }

        internal static string str4105
        {
            get
            {
                return ResourceManager.GetString("str4105", resourceCulture);
            }
        }

        internal static string str4106
        {
            get
            {
                return ResourceManager.GetString("str4106", resourceCulture);
            }
        }

        internal static string str4107
        {
            get
            {
                return ResourceManager.GetString("str4107", resourceCulture);
            }
        }

        internal static string str4108
        {
            get
            {
                return ResourceManager.GetString("str4108", resourceCulture);
            }
        }

        internal static string str4109
        {
            get
            {
                return ResourceManager.GetString("str4109", resourceCulture);
            }
        }

        internal static string str411
        {
            get
            {
                return ResourceManager.GetString("str411", resourceCulture);
            }
        }
    }
}
