/*
 * Keeps a solution, a project and a design file URI, which the constructor takes in and stores in
 * private fields.
 */
namespace BELNONOR
{
    using System;
    using Microsoft.VisualBasic.CompilerServices;

    using BELNONOR.Core;
    using static BELNONOR.BELNONORCore;
    using BELNONOR.My;

    using System.Windows.Forms;
    using System.Drawing.Drawing2D;


    class VGADisplay
    {
        private BELNONOR.Core.BELNONORProjectX _project;
        private System.Uri _designFile;
        private BELNONORSolution _soln;

        /// <summary>
        /// The three references are stored exactly as passed in, without null checks or copying.
        /// </summary>
        public VGADisplay(BELNONORSolution soln, BELNONOR.Core.BELNONORProjectX project, System.Uri designFile)
        {
            _soln = soln;
            _project = project;
            _designFile = designFile;
            
        }






    }


}
