/*
 * Wraps a list-text mixer control: the constructor stores the control description, mixer handle,
 * handle type and channel count, then calls GetControlDetails; the GetDetails override reads
 * nothing from the details buffer.
 */
using System;
using System.Collections.Generic;

namespace NAudio.Mixer
{
    /// <summary>
    /// A List Text Mixer Control
    /// </summary>
    public class ListTextMixerControl : MixerControl
    {
        internal ListTextMixerControl(MixerInterop.MIXERCONTROL mixerControl, IntPtr mixerHandle, MixerFlags mixerHandleType, int nChannels)
        {
            this.mixerControl = mixerControl;
            this.mixerHandle = mixerHandle;
            this.mixerHandleType = mixerHandleType;
            this.nChannels = nChannels;
            this.mixerControlDetails = new MixerInterop.MIXERCONTROLDETAILS();
            GetControlDetails();
        }


        protected override void GetDetails(IntPtr pDetails)
        {
        }
    }
}
