namespace belnonor.componentImpl.PICMICROS.My.Resources {
  internal sealed partial class Resources {
    internal static string str2775 {
      get {
        return ResourceManager.GetString("str2775", resourceCulture);
      }
    }
    internal static string str2776 {
      get {
        return ResourceManager.GetString("str2776", resourceCulture);
      }
    }
    internal static string str2777 {
      get {
        return ResourceManager.GetString("str2777", resourceCulture);
      }
    }
    internal static string str2778 {
      get {
        return ResourceManager.GetString("str2778", resourceCulture);
      }
    }
    internal static string str2779 {
      get {
        return ResourceManager.GetString("str2779", resourceCulture);
      }
    }
    internal static string str278 {
      get {
        return ResourceManager.GetString("str278", resourceCulture);
      }
    }
    internal static string str2780 {
      get {
        return ResourceManager.GetString("str2780", resourceCulture);
      }
    }
    internal static string str2781 {
      get {
        return ResourceManager.GetString("str2781", resourceCulture);
      }
    }
    internal static string str2782 {
      get {
        return ResourceManager.GetString("str2782", resourceCulture);
      }
    }
    internal static string str2783 {
      get {
        return ResourceManager.GetString("str2783", resourceCulture);
      }
    }
    internal static string str2784 {
      get {
        return ResourceManager.GetString("str2784", resourceCulture);
      }
    }
    internal static string str2785 {
      get {
        return ResourceManager.GetString("str2785", resourceCulture);
      }
    }
    internal static string str2786 {
      get {
        return ResourceManager.GetString("str2786", resourceCulture);
      }
    }
    internal static string str2787 {
      get {
        return ResourceManager.GetString("str2787", resourceCulture);
      }
    }
    internal static string str2788 {
      get {
        return ResourceManager.GetString("str2788", resourceCulture);
      }
    }
    internal static string str2789 {
      get {
        return ResourceManager.GetString("str2789", resourceCulture);
      }
    }
    internal static string str279 {
      get {
        return ResourceManager.GetString("str279", resourceCulture);
      }
    }
    internal static string str2790 {
      get {
        return ResourceManager.GetString("str2790", resourceCulture);
      }
    }
    internal static string str2791 {
      get {
        return ResourceManager.GetString("str2791", resourceCulture);
      }
    }
    internal static string str2792 {
      get {
        return ResourceManager.GetString("str2792", resourceCulture);
      }
    }
    internal static string str2793 {
      get {
        return ResourceManager.GetString("str2793", resourceCulture);
      }
    }
    internal static string str2794 {
      get {
        return ResourceManager.GetString("str2794", resourceCulture);
      }
    }
    internal static string str2795 {
      get {
        return ResourceManager.GetString("str2795", resourceCulture);
      }
    }
    internal static string str2796 {
      get {
        return ResourceManager.GetString("str2796", resourceCulture);
      }
    }
    internal static string str2797 {
      get {
        return ResourceManager.GetString("str2797", resourceCulture);
      }
    }
    internal static string str2798 {
      get {
        return ResourceManager.GetString("str2798", resourceCulture);
      }
    }
    internal static string str2799 {
      get {
        return ResourceManager.GetString("str2799", resourceCulture);
      }
    }
    internal static string str28 {
      get {
        return ResourceManager.GetString("str28", resourceCulture);
      }
    }
    internal static string str280 {
      get {
        return ResourceManager.GetString("str280", resourceCulture);
      }
    }
    internal static string str2800 {
      get {
        return ResourceManager.GetString("str2800", resourceCulture);
      }
    }
    internal static string str2801 {
      get {
        return ResourceManager.GetString("str2801", resourceCulture);
      }
    }
    internal static string str2802 {
      get {
        return ResourceManager.GetString("str2802", resourceCulture);
      }
    }
    internal static string str2803 {
      get {
        return ResourceManager.GetString("str2803", resourceCulture);
      }
    }
    internal static string str2804 {
      get {
        return ResourceManager.GetString("str2804", resourceCulture);
      }
    }
    internal static string str2805 {
      get {
        return ResourceManager.GetString("str2805", resourceCulture);
      }
    }
    internal static string str2806 {
      get {
        return ResourceManager.GetString("str2806", resourceCulture);
      }
    }
    internal static string str2807 {
      get {
        return ResourceManager.GetString("str2807", resourceCulture);
      }
    }
    internal static string str2808 {
      get {
        return ResourceManager.GetString("str2808", resourceCulture);
      }
    }
    internal static string str2809 {
      get {
        return ResourceManager.GetString("str2809", resourceCulture);
      }
    }
    internal static string str281 {
      get {
        return ResourceManager.GetString("str281", resourceCulture);
      }
    }
    internal static string str2810 {
      get {
        return ResourceManager.GetString("str2810", resourceCulture);
      }
    }
    internal static string str2811 {
      get {
        return ResourceManager.GetString("str2811", resourceCulture);
      }
    }
    internal static string str2812 {
      get {
        return ResourceManager.GetString("str2812", resourceCulture);
      }
    }
    internal static string str2813 {
      get {
        return ResourceManager.GetString("str2813", resourceCulture);
      }
    }
    internal static string str2814 {
      get {
        return ResourceManager.GetString("str2814", resourceCulture);
      }
    }
    internal static string str2815 {
      get {
        return ResourceManager.GetString("str2815", resourceCulture);
      }
    }
    internal static string str2816 {
      get {
        return ResourceManager.GetString("str2816", resourceCulture);
      }
    }
    internal static string str2817 {
      get {
        return ResourceManager.GetString("str2817", resourceCulture);
      }
    }
    internal static string str2818 {
      get {
        return ResourceManager.GetString("str2818", resourceCulture);
      }
    }
    internal static string str2819 {
      get {
        return ResourceManager.GetString("str2819", resourceCulture);
      }
    }
    internal static string str282 {
      get {
        return ResourceManager.GetString("str282", resourceCulture);
      }
    }
    internal static string str2820 {
      get {
        return ResourceManager.GetString("str2820", resourceCulture);
      }
    }
    internal static string str2821 {
      get {
        return ResourceManager.GetString("str2821", resourceCulture);
      }
    }
    internal static string str2822 {
      get {
        return ResourceManager.GetString("str2822", resourceCulture);
      }
    }
    internal static string str2823 {
      get {
        return ResourceManager.GetString("str2823", resourceCulture);
      }
    }
    internal static string str2824 {
      get {
        return ResourceManager.GetString("str2824", resourceCulture);
      }
    }
    internal static string str2825 {
      get {
        return ResourceManager.GetString("str2825", resourceCulture);
      }
    }
    internal static string str2826 {
      get {
        return ResourceManager.GetString("str2826", resourceCulture);
      }
    }
    internal static string str2827 {
      get {
        return ResourceManager.GetString("str2827", resourceCulture);
      }
    }
    internal static string str2828 {
      get {
        return ResourceManager.GetString("str2828", resourceCulture);
      }
    }
    internal static string str2829 {
      get {
        return ResourceManager.GetString("str2829", resourceCulture);
      }
    }
    internal static string str283 {
      get {
        return ResourceManager.GetString("str283", resourceCulture);
      }
    }
    internal static string str2830 {
      get {
        return ResourceManager.GetString("str2830", resourceCulture);
      }
    }
    internal static string str2831 {
      get {
        return ResourceManager.GetString("str2831", resourceCulture);
      }
    }
    internal static string str2832 {
      get {
        return ResourceManager.GetString("str2832", resourceCulture);
      }
    }
    internal static string str2833 {
      get {
        return ResourceManager.GetString("str2833", resourceCulture);
      }
    }
    internal static string str2834 {
      get {
        return ResourceManager.GetString("str2834", resourceCulture);
      }
    }
    internal static string str2835 {
      get {
        return ResourceManager.GetString("str2835", resourceCulture);
      }
    }
    internal static string str2836 {
      get {
        return ResourceManager.GetString("str2836", resourceCulture);
      }
    }
    internal static string str2837 {
      get {
        return ResourceManager.GetString("str2837", resourceCulture);
      }
    }
    internal static string str2838 {
      get {
        return ResourceManager.GetString("str2838", resourceCulture);
      }
    }
    internal static string str2839 {
      get {
        return ResourceManager.GetString("str2839", resourceCulture);
      }
    }
    internal static string str284 {
      get {
        return ResourceManager.GetString("str284", resourceCulture);
      }
    }
    internal static string str2840 {
      get {
        return ResourceManager.GetString("str2840", resourceCulture);
      }
    }
    internal static string str2841 {
      get {
        return ResourceManager.GetString("str2841", resourceCulture);
      }
    }
    internal static string str2842 {
      get {
        return ResourceManager.GetString("str2842", resourceCulture);
      }
    }
    internal static string str2843 {
      get {
        return ResourceManager.GetString("str2843", resourceCulture);
      }
    }
    internal static string str2844 {
      get {
        return ResourceManager.GetString("str2844", resourceCulture);
      }
    }
    internal static string str2845 {
      get {
        return ResourceManager.GetString("str2845", resourceCulture);
      }
    }
    internal static string str2846 {
      get {
        return ResourceManager.GetString("str2846", resourceCulture);
      }
    }
    internal static string str2847 {
      get {
        return ResourceManager.GetString("str2847", resourceCulture);
      }
    }
    internal static string str2848 {
      get {
        return ResourceManager.GetString("str2848", resourceCulture);
      }
    }
    internal static string str2849 {
      get {
        return ResourceManager.GetString("str2849", resourceCulture);
      }
    }
    internal static string str285 {
      get {
        return ResourceManager.GetString("str285", resourceCulture);
      }
    }
    internal static string str2850 {
      get {
        return ResourceManager.GetString("str2850", resourceCulture);
      }
    }
    internal static string str2851 {
      get {
        return ResourceManager.GetString("str2851", resourceCulture);
      }
    }
    internal static string str2852 {
      get {
        return ResourceManager.GetString("str2852", resourceCulture);
      }
    }
    internal static string str2853 {
      get {
        return ResourceManager.GetString("str2853", resourceCulture);
      }
    }
    internal static string str2854 {
      get {
        return ResourceManager.GetString("str2854", resourceCulture);
      }
    }
    internal static string str2855 {
      get {
        return ResourceManager.GetString("str2855", resourceCulture);
      }
    }
    internal static string str2856 {
      get {
        return ResourceManager.GetString("str2856", resourceCulture);
      }
    }
    internal static string str2857 {
      get {
        return ResourceManager.GetString("str2857", resourceCulture);
      }
    }
    internal static string str2858 {
      get {
        return ResourceManager.GetString("str2858", resourceCulture);
      }
    }
    internal static string str2859 {
      get {
        return ResourceManager.GetString("str2859", resourceCulture);
      }
    }
    internal static string str286 {
      get {
        return ResourceManager.GetString("str286", resourceCulture);
      }
    }
    internal static string str2860 {
      get {
        return ResourceManager.GetString("str2860", resourceCulture);
      }
    }
    internal static string str2861 {
      get {
        return ResourceManager.GetString("str2861", resourceCulture);
      }
    }
    internal static string str2862 {
      get {
        return ResourceManager.GetString("str2862", resourceCulture);
      }
    }
    internal static string str2863 {
      get {
        return ResourceManager.GetString("str2863", resourceCulture);
      }
    }
    internal static string str2864 {
      get {
        return ResourceManager.GetString("str2864", resourceCulture);
      }
    }
    internal static string str2865 {
      get {
        return ResourceManager.GetString("str2865", resourceCulture);
      }
    }
    internal static string str2866 {
      get {
        return ResourceManager.GetString("str2866", resourceCulture);
      }
    }
    internal static string str2867 {
      get {
        return ResourceManager.GetString("str2867", resourceCulture);
      }
    }
    internal static string str2868 {
      get {
        return ResourceManager.GetString("str2868", resourceCulture);
      }
    }
    internal static string str2869 {
      get {
        return ResourceManager.GetString("str2869", resourceCulture);
      }
    }
    internal static string str287 {
      get {
        return ResourceManager.GetString("str287", resourceCulture);
      }
    }
    internal static string str2870 {
      get {
        return ResourceManager.GetString("str2870", resourceCulture);
      }
    }
    internal static string str2871 {
      get {
        return ResourceManager.GetString("str2871", resourceCulture);
      }
    }
    internal static string str2872 {
      get {
        return ResourceManager.GetString("str2872", resourceCulture);
      }
    }
    internal static string str2873 {
      get {
        return ResourceManager.GetString("str2873", resourceCulture);
      }
    }
    internal static string str2874 {
      get {
        return ResourceManager.GetString("str2874", resourceCulture);
      }
    }
    internal static string str2875 {
      get {
        return ResourceManager.GetString("str2875", resourceCulture);
      }
    }
    internal static string str2876 {
      get {
        return ResourceManager.GetString("str2876", resourceCulture);
      }
    }
    internal static string str2877 {
      get {
        return ResourceManager.GetString("str2877", resourceCulture);
      }
    }
    internal static string str2878 {
      get {
        return ResourceManager.GetString("str2878", resourceCulture);
      }
    }
    internal static string str2879 {
      get {
        return ResourceManager.GetString("str2879", resourceCulture);
      }
    }
    internal static string str288 {
      get {
        return ResourceManager.GetString("str288", resourceCulture);
      }
    }
    internal static string str2880 {
      get {
        return ResourceManager.GetString("str2880", resourceCulture);
      }
    }
    internal static string str2881 {
      get {
        return ResourceManager.GetString("str2881", resourceCulture);
      }
    }
    internal static string str2882 {
      get {
        return ResourceManager.GetString("str2882", resourceCulture);
      }
    }
    internal static string str2883 {
      get {
        return ResourceManager.GetString("str2883", resourceCulture);
      }
    }
    internal static string str2884 {
      get {
        return ResourceManager.GetString("str2884", resourceCulture);
      }
    }
    internal static string str2885 {
      get {
        return ResourceManager.GetString("str2885", resourceCulture);
      }
    }
    internal static string str2886 {
      get {
        return ResourceManager.GetString("str2886", resourceCulture);
      }
    }
    internal static string str2887 {
      get {
        return ResourceManager.GetString("str2887", resourceCulture);
      }
    }
    internal static string str2888 {
      get {
        return ResourceManager.GetString("str2888", resourceCulture);
      }
    }
    internal static string str2889 {
      get {
        return ResourceManager.GetString("str2889", resourceCulture);
      }
    }
    internal static string str289 {
      get {
        return ResourceManager.GetString("str289", resourceCulture);
      }
    }
    internal static string str2890 {
      get {
        return ResourceManager.GetString("str2890", resourceCulture);
      }
    }
    internal static string str2891 {
      get {
        return ResourceManager.GetString("str2891", resourceCulture);
      }
    }
    internal static string str2892 {
      get {
        return ResourceManager.GetString("str2892", resourceCulture);
      }
    }
    internal static string str2893 {
      get {
        return ResourceManager.GetString("str2893", resourceCulture);
      }
    }
    internal static string str2894 {
      get {
        return ResourceManager.GetString("str2894", resourceCulture);
      }
    }
    internal static string str2895 {
      get {
        return ResourceManager.GetString("str2895", resourceCulture);
      }
    }
    internal static string str2896 {
      get {
        return ResourceManager.GetString("str2896", resourceCulture);
      }
    }
    internal static string str2897 {
      get {
        return ResourceManager.GetString("str2897", resourceCulture);
      }
    }
    internal static string str2898 {
      get {
        return ResourceManager.GetString("str2898", resourceCulture);
      }
    }
    internal static string str2899 {
      get {
        return ResourceManager.GetString("str2899", resourceCulture);
      }
    }
    internal static string str29 {
      get {
        return ResourceManager.GetString("str29", resourceCulture);
      }
    }
    internal static string str290 {
      get {
        return ResourceManager.GetString("str290", resourceCulture);
      }
    }
    internal static string str2900 {
      get {
        return ResourceManager.GetString("str2900", resourceCulture);
      }
    }
    internal static string str2901 {
      get {
        return ResourceManager.GetString("str2901", resourceCulture);
      }
    }
    internal static string str2902 {
      get {
        return ResourceManager.GetString("str2902", resourceCulture);
      }
    }
    internal static string str2903 {
      get {
        return ResourceManager.GetString("str2903", resourceCulture);
      }
    }
    internal static string str2904 {
      get {
        return ResourceManager.GetString("str2904", resourceCulture);
      }
    }
    internal static string str2905 {
      get {
        return ResourceManager.GetString("str2905", resourceCulture);
      }
    }
    internal static string str2906 {
      get {
        return ResourceManager.GetString("str2906", resourceCulture);
      }
    }
    internal static string str2907 {
      get {
        return ResourceManager.GetString("str2907", resourceCulture);
      }
    }
    internal static string str2908 {
      get {
        return ResourceManager.GetString("str2908", resourceCulture);
      }
    }
    internal static string str2909 {
      get {
        return ResourceManager.GetString("str2909", resourceCulture);
      }
    }
    internal static string str291 {
      get {
        return ResourceManager.GetString("str291", resourceCulture);
      }
    }
    internal static string str2910 {
      get {
        return ResourceManager.GetString("str2910", resourceCulture);
      }
    }
    internal static string str2911 {
      get {
        return ResourceManager.GetString("str2911", resourceCulture);
      }
    }
    internal static string str2912 {
      get {
        return ResourceManager.GetString("str2912", resourceCulture);
      }
    }
    internal static string str2913 {
      get {
        return ResourceManager.GetString("str2913", resourceCulture);
      }
    }
    internal static string str2914 {
      get {
        return ResourceManager.GetString("str2914", resourceCulture);
      }
    }
    internal static string str2915 {
      get {
        return ResourceManager.GetString("str2915", resourceCulture);
      }
    }
    internal static string str2916 {
      get {
        return ResourceManager.GetString("str2916", resourceCulture);
      }
    }
    internal static string str2917 {
      get {
        return ResourceManager.GetString("str2917", resourceCulture);
      }
    }
    internal static string str2918 {
      get {
        return ResourceManager.GetString("str2918", resourceCulture);
      }
    }
    internal static string str2919 {
      get {
        return ResourceManager.GetString("str2919", resourceCulture);
      }
    }
    internal static string str292 {
      get {
        return ResourceManager.GetString("str292", resourceCulture);
      }
    }
    internal static string str2920 {
      get {
        return ResourceManager.GetString("str2920", resourceCulture);
      }
    }
    internal static string str2921 {
      get {
        return ResourceManager.GetString("str2921", resourceCulture);
      }
    }
    internal static string str2922 {
      get {
        return ResourceManager.GetString("str2922", resourceCulture);
      }
    }
    internal static string str2923 {
      get {
        return ResourceManager.GetString("str2923", resourceCulture);
      }
    }
    internal static string str2924 {
      get {
        return ResourceManager.GetString("str2924", resourceCulture);
      }
    }
    internal static string str2925 {
      get {
        return ResourceManager.GetString("str2925", resourceCulture);
      }
    }
    internal static string str2926 {
      get {
        return ResourceManager.GetString("str2926", resourceCulture);
      }
    }
    internal static string str2927 {
      get {
        return ResourceManager.GetString("str2927", resourceCulture);
      }
    }
    internal static string str2928 {
      get {
        return ResourceManager.GetString("str2928", resourceCulture);
      }
    }
    internal static string str2929 {
      get {
        return ResourceManager.GetString("str2929", resourceCulture);
      }
    }
    internal static string str293 {
      get {
        return ResourceManager.GetString("str293", resourceCulture);
      }
    }
    internal static string str2930 {
      get {
        return ResourceManager.GetString("str2930", resourceCulture);
      }
    }
    internal static string str2931 {
      get {
        return ResourceManager.GetString("str2931", resourceCulture);
      }
    }
    internal static string str2932 {
      get {
        return ResourceManager.GetString("str2932", resourceCulture);
      }
    }
    internal static string str2933 {
      get {
        return ResourceManager.GetString("str2933", resourceCulture);
      }
    }
    internal static string str2934 {
      get {
        return ResourceManager.GetString("str2934", resourceCulture);
      }
    }
    internal static string str2935 {
      get {
        return ResourceManager.GetString("str2935", resourceCulture);
      }
    }
    internal static string str2936 {
      get {
        return ResourceManager.GetString("str2936", resourceCulture);
      }
    }
    internal static string str2937 {
      get {
        return ResourceManager.GetString("str2937", resourceCulture);
      }
    }
    internal static string str2938 {
      get {
        return ResourceManager.GetString("str2938", resourceCulture);
      }
    }
    internal static string str2939 {
      get {
        return ResourceManager.GetString("str2939", resourceCulture);
      }
    }
    internal static string str294 {
      get {
        return ResourceManager.GetString("str294", resourceCulture);
      }
    }
    internal static string str2940 {
      get {
        return ResourceManager.GetString("str2940", resourceCulture);
      }
    }
    internal static string str2941 {
      get {
        return ResourceManager.GetString("str2941", resourceCulture);
      }
    }
    internal static string str2942 {
      get {
        return ResourceManager.GetString("str2942", resourceCulture);
      }
    }
    internal static string str2943 {
      get {
        return ResourceManager.GetString("str2943", resourceCulture);
      }
    }
    internal static string str2944 {
      get {
        return ResourceManager.GetString("str2944", resourceCulture);
      }
    }
    internal static string str2945 {
      get {
        return ResourceManager.GetString("str2945", resourceCulture);
      }
    }
    internal static string str2946 {
      get {
        return ResourceManager.GetString("str2946", resourceCulture);
      }
    }
    internal static string str2947 {
      get {
        return ResourceManager.GetString("str2947", resourceCulture);
      }
    }
    internal static string str2948 {
      get {
        return ResourceManager.GetString("str2948", resourceCulture);
      }
    }
    internal static string str2949 {
      get {
        return ResourceManager.GetString("str2949", resourceCulture);
      }
    }
    internal static string str295 {
      get {
        return ResourceManager.GetString("str295", resourceCulture);
      }
    }
    internal static string str2950 {
      get {
        return ResourceManager.GetString("str2950", resourceCulture);
      }
    }
    internal static string str2951 {
      get {
        return ResourceManager.GetString("str2951", resourceCulture);
      }
    }
    internal static string str2952 {
      get {
        return ResourceManager.GetString("str2952", resourceCulture);
      }
    }
    internal static string str2953 {
      get {
        return ResourceManager.GetString("str2953", resourceCulture);
      }
    }
    internal static string str2954 {
      get {
        return ResourceManager.GetString("str2954", resourceCulture);
      }
    }
    internal static string str2955 {
      get {
        return ResourceManager.GetString("str2955", resourceCulture);
      }
    }
    internal static string str2956 {
      get {
        return ResourceManager.GetString("str2956", resourceCulture);
      }
    }
    internal static string str2957 {
      get {
        return ResourceManager.GetString("str2957", resourceCulture);
      }
    }
    internal static string str2958 {
      get {
        return ResourceManager.GetString("str2958", resourceCulture);
      }
    }
    internal static string str2959 {
      get {
        return ResourceManager.GetString("str2959", resourceCulture);
      }
    }
    internal static string str296 {
      get {
        return ResourceManager.GetString("str296", resourceCulture);
      }
    }
    internal static string str2960 {
      get {
        return ResourceManager.GetString("str2960", resourceCulture);
      }
    }
    internal static string str2961 {
      get {
        return ResourceManager.GetString("str2961", resourceCulture);
      }
    }
    internal static string str2962 {
      get {
        return ResourceManager.GetString("str2962", resourceCulture);
      }
    }
    internal static string str2963 {
      get {
        return ResourceManager.GetString("str2963", resourceCulture);
      }
    }
    internal static string str2964 {
      get {
        return ResourceManager.GetString("str2964", resourceCulture);
      }
    }
    internal static string str2965 {
      get {
        return ResourceManager.GetString("str2965", resourceCulture);
      }
    }
    internal static string str2966 {
      get {
        return ResourceManager.GetString("str2966", resourceCulture);
      }
    }
    internal static string str2967 {
      get {
        return ResourceManager.GetString("str2967", resourceCulture);
      }
    }
    internal static string str2968 {
      get {
        return ResourceManager.GetString("str2968", resourceCulture);
      }
    }
    internal static string str2969 {
      get {
        return ResourceManager.GetString("str2969", resourceCulture);
      }
    }
    internal static string str297 {
      get {
        return ResourceManager.GetString("str297", resourceCulture);
      }
    }
    internal static string str2970 {
      get {
        return ResourceManager.GetString("str2970", resourceCulture);
      }
    }
    internal static string str2971 {
      get {
        return ResourceManager.GetString("str2971", resourceCulture);
      }
    }
    internal static string str2972 {
      get {
        return ResourceManager.GetString("str2972", resourceCulture);
      }
    }
    internal static string str2973 {
      get {
        return ResourceManager.GetString("str2973", resourceCulture);
      }
    }
    internal static string str2974 {
      get {
        return ResourceManager.GetString("str2974", resourceCulture);
      }
    }
    internal static string str2975 {
      get {
        return ResourceManager.GetString("str2975", resourceCulture);
      }
    }
    internal static string str2976 {
      get {
        return ResourceManager.GetString("str2976", resourceCulture);
      }
    }
    internal static string str2977 {
      get {
        return ResourceManager.GetString("str2977", resourceCulture);
      }
    }
    internal static string str2978 {
      get {
        return ResourceManager.GetString("str2978", resourceCulture);
      }
    }
    internal static string str2979 {
      get {
        return ResourceManager.GetString("str2979", resourceCulture);
      }
    }
    internal static string str298 {
      get {
        return ResourceManager.GetString("str298", resourceCulture);
      }
    }
    internal static string str2980 {
      get {
        return ResourceManager.GetString("str2980", resourceCulture);
      }
    }
    internal static string str2981 {
      get {
        return ResourceManager.GetString("str2981", resourceCulture);
      }
    }
    internal static string str2982 {
      get {
        return ResourceManager.GetString("str2982", resourceCulture);
      }
    }
    internal static string str2983 {
      get {
        return ResourceManager.GetString("str2983", resourceCulture);
      }
    }
    internal static string str2984 {
      get {
        return ResourceManager.GetString("str2984", resourceCulture);
      }
    }
    internal static string str2985 {
      get {
        return ResourceManager.GetString("str2985", resourceCulture);
      }
    }
    internal static string str2986 {
      get {
        return ResourceManager.GetString("str2986", resourceCulture);
      }
    }
    internal static string str2987 {
      get {
        return ResourceManager.GetString("str2987", resourceCulture);
      }
    }
    internal static string str2988 {
      get {
        return ResourceManager.GetString("str2988", resourceCulture);
      }
    }
    internal static string str2989 {
      get {
        return ResourceManager.GetString("str2989", resourceCulture);
      }
    }
    internal static string str299 {
      get {
        return ResourceManager.GetString("str299", resourceCulture);
      }
    }
    internal static string str2990 {
      get {
        return ResourceManager.GetString("str2990", resourceCulture);
      }
    }
    internal static string str2991 {
      get {
        return ResourceManager.GetString("str2991", resourceCulture);
      }
    }
    internal static string str2992 {
      get {
        return ResourceManager.GetString("str2992", resourceCulture);
      }
    }
    internal static string str2993 {
      get {
        return ResourceManager.GetString("str2993", resourceCulture);
      }
    }
    internal static string str2994 {
      get {
        return ResourceManager.GetString("str2994", resourceCulture);
      }
    }
    internal static string str2995 {
      get {
        return ResourceManager.GetString("str2995", resourceCulture);
      }
    }
    internal static string str2996 {
      get {
        return ResourceManager.GetString("str2996", resourceCulture);
      }
    }
    internal static string str2997 {
      get {
        return ResourceManager.GetString("str2997", resourceCulture);
      }
    }
  }
}
