namespace belnonor.componentImpl.PICMICROS.My.Resources {
  internal sealed partial class Resources {
    internal static string str2775 {
      get {
        string result = ResourceManager.GetString("str2775", resourceCulture);
        return result;
      }
    }
    internal static string str2776 {
      get {
        string result = ResourceManager.GetString("str2776", resourceCulture);
        return result;
      }
    }
    internal static string str2777 {
      get {
        string result = ResourceManager.GetString("str2777", resourceCulture);
        return result;
      }
    }
    internal static string str2778 {
      get {
        string result = ResourceManager.GetString("str2778", resourceCulture);
        return result;
      }
    }
    internal static string str2779 {
      get {
        string result = ResourceManager.GetString("str2779", resourceCulture);
        return result;
      }
    }
    internal static string str278 {
      get {
        string result = ResourceManager.GetString("str278", resourceCulture);
        return result;
      }
    }
    internal static string str2780 {
      get {
        string result = ResourceManager.GetString("str2780", resourceCulture);
        return result;
      }
    }
    internal static string str2781 {
      get {
        string result = ResourceManager.GetString("str2781", resourceCulture);
        return result;
      }
    }
    internal static string str2782 {
      get {
        string result = ResourceManager.GetString("str2782", resourceCulture);
        return result;
      }
    }
    internal static string str2783 {
      get {
        string result = ResourceManager.GetString("str2783", resourceCulture);
        return result;
      }
    }
    internal static string str2784 {
      get {
        string result = ResourceManager.GetString("str2784", resourceCulture);
        return result;
      }
    }
    internal static string str2785 {
      get {
        string result = ResourceManager.GetString("str2785", resourceCulture);
        return result;
      }
    }
    internal static string str2786 {
      get {
        string result = ResourceManager.GetString("str2786", resourceCulture);
        return result;
      }
    }
    internal static string str2787 {
      get {
        string result = ResourceManager.GetString("str2787", resourceCulture);
        return result;
      }
    }
    internal static string str2788 {
      get {
        string result = ResourceManager.GetString("str2788", resourceCulture);
        return result;
      }
    }
    internal static string str2789 {
      get {
        string result = ResourceManager.GetString("str2789", resourceCulture);
        return result;
      }
    }
    internal static string str279 {
      get {
        string result = ResourceManager.GetString("str279", resourceCulture);
        return result;
      }
    }
    internal static string str2790 {
      get {
        string result = ResourceManager.GetString("str2790", resourceCulture);
        return result;
      }
    }
    internal static string str2791 {
      get {
        string result = ResourceManager.GetString("str2791", resourceCulture);
        return result;
      }
    }
    internal static string str2792 {
      get {
        string result = ResourceManager.GetString("str2792", resourceCulture);
        return result;
      }
    }
    internal static string str2793 {
      get {
        string result = ResourceManager.GetString("str2793", resourceCulture);
        return result;
      }
    }
    internal static string str2794 {
      get {
        string result = ResourceManager.GetString("str2794", resourceCulture);
        return result;
      }
    }
    internal static string str2795 {
      get {
        string result = ResourceManager.GetString("str2795", resourceCulture);
        return result;
      }
    }
    internal static string str2796 {
      get {
        string result = ResourceManager.GetString("str2796", resourceCulture);
        return result;
      }
    }
    internal static string str2797 {
      get {
        string result = ResourceManager.GetString("str2797", resourceCulture);
        return result;
      }
    }
    internal static string str2798 {
      get {
        string result = ResourceManager.GetString("str2798", resourceCulture);
        return result;
      }
    }
    internal static string str2799 {
      get {
        string result = ResourceManager.GetString("str2799", resourceCulture);
        return result;
      }
    }
    internal static string str28 {
      get {
        string result = ResourceManager.GetString("str28", resourceCulture);
        return result;
      }
    }
    internal static string str280 {
      get {
        string result = ResourceManager.GetString("str280", resourceCulture);
        return result;
      }
    }
    internal static string str2800 {
      get {
        string result = ResourceManager.GetString("str2800", resourceCulture);
        return result;
      }
    }
    internal static string str2801 {
      get {
        string result = ResourceManager.GetString("str2801", resourceCulture);
        return result;
      }
    }
    internal static string str2802 {
      get {
        string result = ResourceManager.GetString("str2802", resourceCulture);
        return result;
      }
    }
    internal static string str2803 {
      get {
        string result = ResourceManager.GetString("str2803", resourceCulture);
        return result;
      }
    }
    internal static string str2804 {
      get {
        string result = ResourceManager.GetString("str2804", resourceCulture);
        return result;
      }
    }
    internal static string str2805 {
      get {
        string result = ResourceManager.GetString("str2805", resourceCulture);
        return result;
      }
    }
    internal static string str2806 {
      get {
        string result = ResourceManager.GetString("str2806", resourceCulture);
        return result;
      }
    }
    internal static string str2807 {
      get {
        string result = ResourceManager.GetString("str2807", resourceCulture);
        return result;
      }
    }
    internal static string str2808 {
      get {
        string result = ResourceManager.GetString("str2808", resourceCulture);
        return result;
      }
    }
    internal static string str2809 {
      get {
        string result = ResourceManager.GetString("str2809", resourceCulture);
        return result;
      }
    }
    internal static string str281 {
      get {
        string result = ResourceManager.GetString("str281", resourceCulture);
        return result;
      }
    }
    internal static string str2810 {
      get {
        string result = ResourceManager.GetString("str2810", resourceCulture);
        return result;
      }
    }
    internal static string str2811 {
      get {
        string result = ResourceManager.GetString("str2811", resourceCulture);
        return result;
      }
    }
    internal static string str2812 {
      get {
        string result = ResourceManager.GetString("str2812", resourceCulture);
        return result;
      }
    }
    internal static string str2813 {
      get {
        string result = ResourceManager.GetString("str2813", resourceCulture);
        return result;
      }
    }
    internal static string str2814 {
      get {
        string result = ResourceManager.GetString("str2814", resourceCulture);
        return result;
      }
    }
    internal static string str2815 {
      get {
        string result = ResourceManager.GetString("str2815", resourceCulture);
        return result;
      }
    }
    internal static string str2816 {
      get {
        string result = ResourceManager.GetString("str2816", resourceCulture);
        return result;
      }
    }
    internal static string str2817 {
      get {
        string result = ResourceManager.GetString("str2817", resourceCulture);
        return result;
      }
    }
    internal static string str2818 {
      get {
        string result = ResourceManager.GetString("str2818", resourceCulture);
        return result;
      }
    }
    internal static string str2819 {
      get {
        string result = ResourceManager.GetString("str2819", resourceCulture);
        return result;
      }
    }
    internal static string str282 {
      get {
        string result = ResourceManager.GetString("str282", resourceCulture);
        return result;
      }
    }
    internal static string str2820 {
      get {
        string result = ResourceManager.GetString("str2820", resourceCulture);
        return result;
      }
    }
    internal static string str2821 {
      get {
        string result = ResourceManager.GetString("str2821", resourceCulture);
        return result;
      }
    }
    internal static string str2822 {
      get {
        string result = ResourceManager.GetString("str2822", resourceCulture);
        return result;
      }
    }
    internal static string str2823 {
      get {
        string result = ResourceManager.GetString("str2823", resourceCulture);
        return result;
      }
    }
    internal static string str2824 {
      get {
        string result = ResourceManager.GetString("str2824", resourceCulture);
        return result;
      }
    }
    internal static string str2825 {
      get {
        string result = ResourceManager.GetString("str2825", resourceCulture);
        return result;
      }
    }
    internal static string str2826 {
      get {
        string result = ResourceManager.GetString("str2826", resourceCulture);
        return result;
      }
    }
    internal static string str2827 {
      get {
        string result = ResourceManager.GetString("str2827", resourceCulture);
        return result;
      }
    }
    internal static string str2828 {
      get {
        string result = ResourceManager.GetString("str2828", resourceCulture);
        return result;
      }
    }
    internal static string str2829 {
      get {
        string result = ResourceManager.GetString("str2829", resourceCulture);
        return result;
      }
    }
    internal static string str283 {
      get {
        string result = ResourceManager.GetString("str283", resourceCulture);
        return result;
      }
    }
    internal static string str2830 {
      get {
        string result = ResourceManager.GetString("str2830", resourceCulture);
        return result;
      }
    }
    internal static string str2831 {
      get {
        string result = ResourceManager.GetString("str2831", resourceCulture);
        return result;
      }
    }
    internal static string str2832 {
      get {
        string result = ResourceManager.GetString("str2832", resourceCulture);
        return result;
      }
    }
    internal static string str2833 {
      get {
        string result = ResourceManager.GetString("str2833", resourceCulture);
        return result;
      }
    }
    internal static string str2834 {
      get {
        string result = ResourceManager.GetString("str2834", resourceCulture);
        return result;
      }
    }
    internal static string str2835 {
      get {
        string result = ResourceManager.GetString("str2835", resourceCulture);
        return result;
      }
    }
    internal static string str2836 {
      get {
        string result = ResourceManager.GetString("str2836", resourceCulture);
        return result;
      }
    }
    internal static string str2837 {
      get {
        string result = ResourceManager.GetString("str2837", resourceCulture);
        return result;
      }
    }
    internal static string str2838 {
      get {
        string result = ResourceManager.GetString("str2838", resourceCulture);
        return result;
      }
    }
    internal static string str2839 {
      get {
        string result = ResourceManager.GetString("str2839", resourceCulture);
        return result;
      }
    }
    internal static string str284 {
      get {
        string result = ResourceManager.GetString("str284", resourceCulture);
        return result;
      }
    }
    internal static string str2840 {
      get {
        string result = ResourceManager.GetString("str2840", resourceCulture);
        return result;
      }
    }
    internal static string str2841 {
      get {
        string result = ResourceManager.GetString("str2841", resourceCulture);
        return result;
      }
    }
    internal static string str2842 {
      get {
        string result = ResourceManager.GetString("str2842", resourceCulture);
        return result;
      }
    }
    internal static string str2843 {
      get {
        string result = ResourceManager.GetString("str2843", resourceCulture);
        return result;
      }
    }
    internal static string str2844 {
      get {
        string result = ResourceManager.GetString("str2844", resourceCulture);
        return result;
      }
    }
    internal static string str2845 {
      get {
        string result = ResourceManager.GetString("str2845", resourceCulture);
        return result;
      }
    }
    internal static string str2846 {
      get {
        string result = ResourceManager.GetString("str2846", resourceCulture);
        return result;
      }
    }
    internal static string str2847 {
      get {
        string result = ResourceManager.GetString("str2847", resourceCulture);
        return result;
      }
    }
    internal static string str2848 {
      get {
        string result = ResourceManager.GetString("str2848", resourceCulture);
        return result;
      }
    }
    internal static string str2849 {
      get {
        string result = ResourceManager.GetString("str2849", resourceCulture);
        return result;
      }
    }
    internal static string str285 {
      get {
        string result = ResourceManager.GetString("str285", resourceCulture);
        return result;
      }
    }
    internal static string str2850 {
      get {
        string result = ResourceManager.GetString("str2850", resourceCulture);
        return result;
      }
    }
    internal static string str2851 {
      get {
        string result = ResourceManager.GetString("str2851", resourceCulture);
        return result;
      }
    }
    internal static string str2852 {
      get {
        string result = ResourceManager.GetString("str2852", resourceCulture);
        return result;
      }
    }
    internal static string str2853 {
      get {
        string result = ResourceManager.GetString("str2853", resourceCulture);
        return result;
      }
    }
    internal static string str2854 {
      get {
        string result = ResourceManager.GetString("str2854", resourceCulture);
        return result;
      }
    }
    internal static string str2855 {
      get {
        string result = ResourceManager.GetString("str2855", resourceCulture);
        return result;
      }
    }
    internal static string str2856 {
      get {
        string result = ResourceManager.GetString("str2856", resourceCulture);
        return result;
      }
    }
    internal static string str2857 {
      get {
        string result = ResourceManager.GetString("str2857", resourceCulture);
        return result;
      }
    }
    internal static string str2858 {
      get {
        string result = ResourceManager.GetString("str2858", resourceCulture);
        return result;
      }
    }
    internal static string str2859 {
      get {
        string result = ResourceManager.GetString("str2859", resourceCulture);
        return result;
      }
    }
    internal static string str286 {
      get {
        string result = ResourceManager.GetString("str286", resourceCulture);
        return result;
      }
    }
    internal static string str2860 {
      get {
        string result = ResourceManager.GetString("str2860", resourceCulture);
        return result;
      }
    }
    internal static string str2861 {
      get {
        string result = ResourceManager.GetString("str2861", resourceCulture);
        return result;
      }
    }
    internal static string str2862 {
      get {
        string result = ResourceManager.GetString("str2862", resourceCulture);
        return result;
      }
    }
    internal static string str2863 {
      get {
        string result = ResourceManager.GetString("str2863", resourceCulture);
        return result;
      }
    }
    internal static string str2864 {
      get {
        string result = ResourceManager.GetString("str2864", resourceCulture);
        return result;
      }
    }
    internal static string str2865 {
      get {
        string result = ResourceManager.GetString("str2865", resourceCulture);
        return result;
      }
    }
    internal static string str2866 {
      get {
        string result = ResourceManager.GetString("str2866", resourceCulture);
        return result;
      }
    }
    internal static string str2867 {
      get {
        string result = ResourceManager.GetString("str2867", resourceCulture);
        return result;
      }
    }
    internal static string str2868 {
      get {
        string result = ResourceManager.GetString("str2868", resourceCulture);
        return result;
      }
    }
    internal static string str2869 {
      get {
        string result = ResourceManager.GetString("str2869", resourceCulture);
        return result;
      }
    }
    internal static string str287 {
      get {
        string result = ResourceManager.GetString("str287", resourceCulture);
        return result;
      }
    }
    internal static string str2870 {
      get {
        string result = ResourceManager.GetString("str2870", resourceCulture);
        return result;
      }
    }
    internal static string str2871 {
      get {
        string result = ResourceManager.GetString("str2871", resourceCulture);
        return result;
      }
    }
    internal static string str2872 {
      get {
        string result = ResourceManager.GetString("str2872", resourceCulture);
        return result;
      }
    }
    internal static string str2873 {
      get {
        string result = ResourceManager.GetString("str2873", resourceCulture);
        return result;
      }
    }
    internal static string str2874 {
      get {
        string result = ResourceManager.GetString("str2874", resourceCulture);
        return result;
      }
    }
    internal static string str2875 {
      get {
        string result = ResourceManager.GetString("str2875", resourceCulture);
        return result;
      }
    }
    internal static string str2876 {
      get {
        string result = ResourceManager.GetString("str2876", resourceCulture);
        return result;
      }
    }
    internal static string str2877 {
      get {
        string result = ResourceManager.GetString("str2877", resourceCulture);
        return result;
      }
    }
    internal static string str2878 {
      get {
        string result = ResourceManager.GetString("str2878", resourceCulture);
        return result;
      }
    }
    internal static string str2879 {
      get {
        string result = ResourceManager.GetString("str2879", resourceCulture);
        return result;
      }
    }
    internal static string str288 {
      get {
        string result = ResourceManager.GetString("str288", resourceCulture);
        return result;
      }
    }
    internal static string str2880 {
      get {
        string result = ResourceManager.GetString("str2880", resourceCulture);
        return result;
      }
    }
    internal static string str2881 {
      get {
        string result = ResourceManager.GetString("str2881", resourceCulture);
        return result;
      }
    }
    internal static string str2882 {
      get {
        string result = ResourceManager.GetString("str2882", resourceCulture);
        return result;
      }
    }
    internal static string str2883 {
      get {
        string result = ResourceManager.GetString("str2883", resourceCulture);
        return result;
      }
    }
    internal static string str2884 {
      get {
        string result = ResourceManager.GetString("str2884", resourceCulture);
        return result;
      }
    }
    internal static string str2885 {
      get {
        string result = ResourceManager.GetString("str2885", resourceCulture);
        return result;
      }
    }
    internal static string str2886 {
      get {
        string result = ResourceManager.GetString("str2886", resourceCulture);
        return result;
      }
    }
    internal static string str2887 {
      get {
        string result = ResourceManager.GetString("str2887", resourceCulture);
        return result;
      }
    }
    internal static string str2888 {
      get {
        string result = ResourceManager.GetString("str2888", resourceCulture);
        return result;
      }
    }
    internal static string str2889 {
      get {
        string result = ResourceManager.GetString("str2889", resourceCulture);
        return result;
      }
    }
    internal static string str289 {
      get {
        string result = ResourceManager.GetString("str289", resourceCulture);
        return result;
      }
    }
    internal static string str2890 {
      get {
        string result = ResourceManager.GetString("str2890", resourceCulture);
        return result;
      }
    }
    internal static string str2891 {
      get {
        string result = ResourceManager.GetString("str2891", resourceCulture);
        return result;
      }
    }
    internal static string str2892 {
      get {
        string result = ResourceManager.GetString("str2892", resourceCulture);
        return result;
      }
    }
    internal static string str2893 {
      get {
        string result = ResourceManager.GetString("str2893", resourceCulture);
        return result;
      }
    }
    internal static string str2894 {
      get {
        string result = ResourceManager.GetString("str2894", resourceCulture);
        return result;
      }
    }
    internal static string str2895 {
      get {
        string result = ResourceManager.GetString("str2895", resourceCulture);
        return result;
      }
    }
    internal static string str2896 {
      get {
        string result = ResourceManager.GetString("str2896", resourceCulture);
        return result;
      }
    }
    internal static string str2897 {
      get {
        string result = ResourceManager.GetString("str2897", resourceCulture);
        return result;
      }
    }
    internal static string str2898 {
      get {
        string result = ResourceManager.GetString("str2898", resourceCulture);
        return result;
      }
    }
    internal static string str2899 {
      get {
        string result = ResourceManager.GetString("str2899", resourceCulture);
        return result;
      }
    }
    internal static string str29 {
      get {
        string result = ResourceManager.GetString("str29", resourceCulture);
        return result;
      }
    }
    internal static string str290 {
      get {
        string result = ResourceManager.GetString("str290", resourceCulture);
        return result;
      }
    }
    internal static string str2900 {
      get {
        string result = ResourceManager.GetString("str2900", resourceCulture);
        return result;
      }
    }
    internal static string str2901 {
      get {
        string result = ResourceManager.GetString("str2901", resourceCulture);
        return result;
      }
    }
    internal static string str2902 {
      get {
        string result = ResourceManager.GetString("str2902", resourceCulture);
        return result;
      }
    }
    internal static string str2903 {
      get {
        string result = ResourceManager.GetString("str2903", resourceCulture);
        return result;
      }
    }
    internal static string str2904 {
      get {
        string result = ResourceManager.GetString("str2904", resourceCulture);
        return result;
      }
    }
    internal static string str2905 {
      get {
        string result = ResourceManager.GetString("str2905", resourceCulture);
        return result;
      }
    }
    internal static string str2906 {
      get {
        string result = ResourceManager.GetString("str2906", resourceCulture);
        return result;
      }
    }
    internal static string str2907 {
      get {
        string result = ResourceManager.GetString("str2907", resourceCulture);
        return result;
      }
    }
    internal static string str2908 {
      get {
        string result = ResourceManager.GetString("str2908", resourceCulture);
        return result;
      }
    }
    internal static string str2909 {
      get {
        string result = ResourceManager.GetString("str2909", resourceCulture);
        return result;
      }
    }
    internal static string str291 {
      get {
        string result = ResourceManager.GetString("str291", resourceCulture);
        return result;
      }
    }
    internal static string str2910 {
      get {
        string result = ResourceManager.GetString("str2910", resourceCulture);
        return result;
      }
    }
    internal static string str2911 {
      get {
        string result = ResourceManager.GetString("str2911", resourceCulture);
        return result;
      }
    }
    internal static string str2912 {
      get {
        string result = ResourceManager.GetString("str2912", resourceCulture);
        return result;
      }
    }
    internal static string str2913 {
      get {
        string result = ResourceManager.GetString("str2913", resourceCulture);
        return result;
      }
    }
    internal static string str2914 {
      get {
        string result = ResourceManager.GetString("str2914", resourceCulture);
        return result;
      }
    }
    internal static string str2915 {
      get {
        string result = ResourceManager.GetString("str2915", resourceCulture);
        return result;
      }
    }
    internal static string str2916 {
      get {
        string result = ResourceManager.GetString("str2916", resourceCulture);
        return result;
      }
    }
    internal static string str2917 {
      get {
        string result = ResourceManager.GetString("str2917", resourceCulture);
        return result;
      }
    }
    internal static string str2918 {
      get {
        string result = ResourceManager.GetString("str2918", resourceCulture);
        return result;
      }
    }
    internal static string str2919 {
      get {
        string result = ResourceManager.GetString("str2919", resourceCulture);
        return result;
      }
    }
    internal static string str292 {
      get {
        string result = ResourceManager.GetString("str292", resourceCulture);
        return result;
      }
    }
    internal static string str2920 {
      get {
        string result = ResourceManager.GetString("str2920", resourceCulture);
        return result;
      }
    }
    internal static string str2921 {
      get {
        string result = ResourceManager.GetString("str2921", resourceCulture);
        return result;
      }
    }
    internal static string str2922 {
      get {
        string result = ResourceManager.GetString("str2922", resourceCulture);
        return result;
      }
    }
    internal static string str2923 {
      get {
        string result = ResourceManager.GetString("str2923", resourceCulture);
        return result;
      }
    }
    internal static string str2924 {
      get {
        string result = ResourceManager.GetString("str2924", resourceCulture);
        return result;
      }
    }
    internal static string str2925 {
      get {
        string result = ResourceManager.GetString("str2925", resourceCulture);
        return result;
      }
    }
    internal static string str2926 {
      get {
        string result = ResourceManager.GetString("str2926", resourceCulture);
        return result;
      }
    }
    internal static string str2927 {
      get {
        string result = ResourceManager.GetString("str2927", resourceCulture);
        return result;
      }
    }
    internal static string str2928 {
      get {
        string result = ResourceManager.GetString("str2928", resourceCulture);
        return result;
      }
    }
    internal static string str2929 {
      get {
        string result = ResourceManager.GetString("str2929", resourceCulture);
        return result;
      }
    }
    internal static string str293 {
      get {
        string result = ResourceManager.GetString("str293", resourceCulture);
        return result;
      }
    }
    internal static string str2930 {
      get {
        string result = ResourceManager.GetString("str2930", resourceCulture);
        return result;
      }
    }
    internal static string str2931 {
      get {
        string result = ResourceManager.GetString("str2931", resourceCulture);
        return result;
      }
    }
    internal static string str2932 {
      get {
        string result = ResourceManager.GetString("str2932", resourceCulture);
        return result;
      }
    }
    internal static string str2933 {
      get {
        string result = ResourceManager.GetString("str2933", resourceCulture);
        return result;
      }
    }
    internal static string str2934 {
      get {
        string result = ResourceManager.GetString("str2934", resourceCulture);
        return result;
      }
    }
    internal static string str2935 {
      get {
        string result = ResourceManager.GetString("str2935", resourceCulture);
        return result;
      }
    }
    internal static string str2936 {
      get {
        string result = ResourceManager.GetString("str2936", resourceCulture);
        return result;
      }
    }
    internal static string str2937 {
      get {
        string result = ResourceManager.GetString("str2937", resourceCulture);
        return result;
      }
    }
    internal static string str2938 {
      get {
        string result = ResourceManager.GetString("str2938", resourceCulture);
        return result;
      }
    }
    internal static string str2939 {
      get {
        string result = ResourceManager.GetString("str2939", resourceCulture);
        return result;
      }
    }
    internal static string str294 {
      get {
        string result = ResourceManager.GetString("str294", resourceCulture);
        return result;
      }
    }
    internal static string str2940 {
      get {
        string result = ResourceManager.GetString("str2940", resourceCulture);
        return result;
      }
    }
    internal static string str2941 {
      get {
        string result = ResourceManager.GetString("str2941", resourceCulture);
        return result;
      }
    }
    internal static string str2942 {
      get {
        string result = ResourceManager.GetString("str2942", resourceCulture);
        return result;
      }
    }
    internal static string str2943 {
      get {
        string result = ResourceManager.GetString("str2943", resourceCulture);
        return result;
      }
    }
    internal static string str2944 {
      get {
        string result = ResourceManager.GetString("str2944", resourceCulture);
        return result;
      }
    }
    internal static string str2945 {
      get {
        string result = ResourceManager.GetString("str2945", resourceCulture);
        return result;
      }
    }
    internal static string str2946 {
      get {
        string result = ResourceManager.GetString("str2946", resourceCulture);
        return result;
      }
    }
    internal static string str2947 {
      get {
        string result = ResourceManager.GetString("str2947", resourceCulture);
        return result;
      }
    }
    internal static string str2948 {
      get {
        string result = ResourceManager.GetString("str2948", resourceCulture);
        return result;
      }
    }
    internal static string str2949 {
      get {
        string result = ResourceManager.GetString("str2949", resourceCulture);
        return result;
      }
    }
    internal static string str295 {
      get {
        string result = ResourceManager.GetString("str295", resourceCulture);
        return result;
      }
    }
    internal static string str2950 {
      get {
        string result = ResourceManager.GetString("str2950", resourceCulture);
        return result;
      }
    }
    internal static string str2951 {
      get {
        string result = ResourceManager.GetString("str2951", resourceCulture);
        return result;
      }
    }
    internal static string str2952 {
      get {
        string result = ResourceManager.GetString("str2952", resourceCulture);
        return result;
      }
    }
    internal static string str2953 {
      get {
        string result = ResourceManager.GetString("str2953", resourceCulture);
        return result;
      }
    }
    internal static string str2954 {
      get {
        string result = ResourceManager.GetString("str2954", resourceCulture);
        return result;
      }
    }
    internal static string str2955 {
      get {
        string result = ResourceManager.GetString("str2955", resourceCulture);
        return result;
      }
    }
    internal static string str2956 {
      get {
        string result = ResourceManager.GetString("str2956", resourceCulture);
        return result;
      }
    }
    internal static string str2957 {
      get {
        string result = ResourceManager.GetString("str2957", resourceCulture);
        return result;
      }
    }
    internal static string str2958 {
      get {
        string result = ResourceManager.GetString("str2958", resourceCulture);
        return result;
      }
    }
    internal static string str2959 {
      get {
        string result = ResourceManager.GetString("str2959", resourceCulture);
        return result;
      }
    }
    internal static string str296 {
      get {
        string result = ResourceManager.GetString("str296", resourceCulture);
        return result;
      }
    }
    internal static string str2960 {
      get {
        string result = ResourceManager.GetString("str2960", resourceCulture);
        return result;
      }
    }
    internal static string str2961 {
      get {
        string result = ResourceManager.GetString("str2961", resourceCulture);
        return result;
      }
    }
    internal static string str2962 {
      get {
        string result = ResourceManager.GetString("str2962", resourceCulture);
        return result;
      }
    }
    internal static string str2963 {
      get {
        string result = ResourceManager.GetString("str2963", resourceCulture);
        return result;
      }
    }
    internal static string str2964 {
      get {
        string result = ResourceManager.GetString("str2964", resourceCulture);
        return result;
      }
    }
    internal static string str2965 {
      get {
        string result = ResourceManager.GetString("str2965", resourceCulture);
        return result;
      }
    }
    internal static string str2966 {
      get {
        string result = ResourceManager.GetString("str2966", resourceCulture);
        return result;
      }
    }
    internal static string str2967 {
      get {
        string result = ResourceManager.GetString("str2967", resourceCulture);
        return result;
      }
    }
    internal static string str2968 {
      get {
        string result = ResourceManager.GetString("str2968", resourceCulture);
        return result;
      }
    }
    internal static string str2969 {
      get {
        string result = ResourceManager.GetString("str2969", resourceCulture);
        return result;
      }
    }
    internal static string str297 {
      get {
        string result = ResourceManager.GetString("str297", resourceCulture);
        return result;
      }
    }
    internal static string str2970 {
      get {
        string result = ResourceManager.GetString("str2970", resourceCulture);
        return result;
      }
    }
    internal static string str2971 {
      get {
        string result = ResourceManager.GetString("str2971", resourceCulture);
        return result;
      }
    }
    internal static string str2972 {
      get {
        string result = ResourceManager.GetString("str2972", resourceCulture);
        return result;
      }
    }
    internal static string str2973 {
      get {
        string result = ResourceManager.GetString("str2973", resourceCulture);
        return result;
      }
    }
    internal static string str2974 {
      get {
        string result = ResourceManager.GetString("str2974", resourceCulture);
        return result;
      }
    }
    internal static string str2975 {
      get {
        string result = ResourceManager.GetString("str2975", resourceCulture);
        return result;
      }
    }
    internal static string str2976 {
      get {
        string result = ResourceManager.GetString("str2976", resourceCulture);
        return result;
      }
    }
    internal static string str2977 {
      get {
        string result = ResourceManager.GetString("str2977", resourceCulture);
        return result;
      }
    }
    internal static string str2978 {
      get {
        string result = ResourceManager.GetString("str2978", resourceCulture);
        return result;
      }
    }
    internal static string str2979 {
      get {
        string result = ResourceManager.GetString("str2979", resourceCulture);
        return result;
      }
    }
    internal static string str298 {
      get {
        string result = ResourceManager.GetString("str298", resourceCulture);
        return result;
      }
    }
    internal static string str2980 {
      get {
        string result = ResourceManager.GetString("str2980", resourceCulture);
        return result;
      }
    }
    internal static string str2981 {
      get {
        string result = ResourceManager.GetString("str2981", resourceCulture);
        return result;
      }
    }
    internal static string str2982 {
      get {
        string result = ResourceManager.GetString("str2982", resourceCulture);
        return result;
      }
    }
    internal static string str2983 {
      get {
        string result = ResourceManager.GetString("str2983", resourceCulture);
        return result;
      }
    }
    internal static string str2984 {
      get {
        string result = ResourceManager.GetString("str2984", resourceCulture);
        return result;
      }
    }
    internal static string str2985 {
      get {
        string result = ResourceManager.GetString("str2985", resourceCulture);
        return result;
      }
    }
    internal static string str2986 {
      get {
        string result = ResourceManager.GetString("str2986", resourceCulture);
        return result;
      }
    }
    internal static string str2987 {
      get {
        string result = ResourceManager.GetString("str2987", resourceCulture);
        return result;
      }
    }
    internal static string str2988 {
      get {
        string result = ResourceManager.GetString("str2988", resourceCulture);
        return result;
      }
    }
    internal static string str2989 {
      get {
        string result = ResourceManager.GetString("str2989", resourceCulture);
        return result;
      }
    }
    internal static string str299 {
      get {
        string result = ResourceManager.GetString("str299", resourceCulture);
        return result;
      }
    }
    internal static string str2990 {
      get {
        string result = ResourceManager.GetString("str2990", resourceCulture);
        return result;
      }
    }
    internal static string str2991 {
      get {
        string result = ResourceManager.GetString("str2991", resourceCulture);
        return result;
      }
    }
    internal static string str2992 {
      get {
        string result = ResourceManager.GetString("str2992", resourceCulture);
        return result;
      }
    }
    internal static string str2993 {
      get {
        string result = ResourceManager.GetString("str2993", resourceCulture);
        return result;
      }
    }
    internal static string str2994 {
      get {
        string result = ResourceManager.GetString("str2994", resourceCulture);
        return result;
      }
    }
    internal static string str2995 {
      get {
        string result = ResourceManager.GetString("str2995", resourceCulture);
        return result;
      }
    }
    internal static string str2996 {
      get {
        string result = ResourceManager.GetString("str2996", resourceCulture);
        return result;
      }
    }
    internal static string str2997 {
      get {
        string result = ResourceManager.GetString("str2997", resourceCulture);
        return result;
      }
    }
  }
}
