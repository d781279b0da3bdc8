using System;

namespace NAudio.Mixer
{
    /// <summary>
    /// Represents a mixer control that does not fit into any of the other categories
    /// </summary>
    public class CustomMixerControl : MixerControl
    {
        /// <summary>
        /// Fallback for unrecognised control types; GetControlDetails is called last, after every
        /// field it depends on has been assigned.
        /// </summary>
        internal CustomMixerControl(MixerInterop.MIXERCONTROL mixerControl, IntPtr mixerHandle, MixerFlags mixerHandleType, int nChannels)
        {
            this.mixerControl = mixerControl;
            this.mixerHandle = mixerHandle;
            this.mixerHandleType = mixerHandleType;
            this.nChannels = nChannels;
            this.mixerControlDetails = new MixerInterop.MIXERCONTROLDETAILS();
            GetControlDetails();
        }
        /// <summary>
        /// We didn't recognise the mixer control so we don't read any details
        /// </summary>
        protected override void GetDetails(IntPtr pDetails)
        {
        }
    }
}
