/*
 * Keeps boolean flags that describe the editor and simulation state, and works out from them which
 * toolbar buttons, menu items, panels and timers on the main form should be enabled or visible.
 * Callers change the public flags or call setActiveDesign, then call updateEnables with the form.
 * Unless freeze is set, updateEnables finds each control by name through Visual Basic late binding
 * and writes the result of one of the private predicate methods into that control's Enabled or
 * Visible property. The constructor calls initialState, which starts the object in edit mode with
 * no project open and no breadboard active. Some predicates return a constant, such as guiCopy,
 * which is always true, and guiUndo, which is always false.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic.Compatibility.VB6;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
    public class guiEnables
    {
        public bool editmode;
        public bool NoComponentsSelected;
        public bool MultipleComponentsSelected;
        public bool CopyBufferEmpty;

        public bool UndoBufferEmpty;
        public bool LinkSelected;
        public bool BELNONORActive;
        public bool JEditActive;
        public bool freeze;
        public bool jEditorChanged;
        public bool projectOpen;
        public bool uJVMSelected;
        public bool uJVMRTSelected;
        public bool javaSelected;
        public bool placingComponent;
        public bool isAMotherConnector;
        public bool Immediate;
        public bool runtime;
        /// <summary>
        /// Private flag, set only by setActiveDesign and initialState, that most predicates read
        /// either directly or through editorActive.
        /// </summary>
        private bool BreadboardActive;
        /// <summary>
        /// Any non-empty sheet type marks a breadboard as active, and an empty string clears it; a
        /// null string also counts as active, because null != "" is true.
        /// </summary>
        public void setActiveDesign(ref string sheetType)
        {
            BreadboardActive = (sheetType != "");
        }
        /// <summary>
        /// Returns BreadboardActive unchanged, so predicates that test editorActive() and those
        /// that test BreadboardActive directly give the same answer.
        /// </summary>
        private bool editorActive()
        {
            bool editorActiveRet = default;
            editorActiveRet = this.BreadboardActive;
            return editorActiveRet;
        }
        private bool guiPopUpURTAssistant()
        {
            bool guiPopUpURTAssistantRet = default;
            guiPopUpURTAssistantRet = this.uJVMRTSelected;
            return guiPopUpURTAssistantRet;
        }
        /// <summary>
        /// Uses the non-short-circuit | operator on bools, so both flags are read; the result is
        /// true when either a uJVM item is selected or the JEdit editor is active.
        /// </summary>
        private bool guiaddClass()
        {
            bool guiaddClassRet = default;
            var _with3 = this;
            guiaddClassRet = (_with3.uJVMSelected | _with3.JEditActive);

            return guiaddClassRet;
        }
        private bool guiPopUpaddClass()
        {
            bool guiPopUpaddClassRet = default;
            guiPopUpaddClassRet = this.uJVMSelected;
            return guiPopUpaddClassRet;
        }
        /// <summary>
        /// Returns javaSelected boxed as an object rather than as a bool.
        /// </summary>
        private object guiPopUpRemoveClass()
        {
            object guiPopUpRemoveClassRet = default;
            guiPopUpRemoveClassRet = this.javaSelected;
            return guiPopUpRemoveClassRet;
        }
        /// <summary>
        /// Both New and Open are offered only while no project is open; once projectOpen is set
        /// they turn off together.
        /// </summary>
        private bool guiNew()
        {
            bool guiNewRet = default;
            guiNewRet = (!projectOpen);
            return guiNewRet;
        }
        private bool guiOpen()
        {
            bool guiOpenRet = default;
            guiOpenRet = (!projectOpen);
            return guiOpenRet;
        }
        /// <summary>
        /// Save is enabled only while editing with a breadboard active; updateEnables also uses
        /// this result for the Save As menu.
        /// </summary>
        private bool guiSave()
        {
            bool guiSaveRet = default;
            var _with6 = this;
            guiSaveRet = (_with6.editmode & _with6.editorActive());
            return guiSaveRet;
        }
        private bool guiCut()
        {
            bool guiCutRet = default;
            var _with7 = this;
            guiCutRet = (_with7.editorActive() & _with7.editmode);
            return guiCutRet;
        }
        /// <summary>
        /// Copy and Paste are enabled in every state; CopyBufferEmpty is not consulted.
        /// </summary>
        private bool guiCopy()
        {
            bool guiCopyRet = default;
            guiCopyRet = true;
            return guiCopyRet;
        }
        private bool guiPaste()
        {
            bool guiPasteRet = default;
            guiPasteRet = true;
            return guiPasteRet;
        }
        /// <summary>
        /// Undo is disabled in every state, so its button and menu item always stay off.
        /// </summary>
        private bool guiUndo()
        {
            bool guiUndoRet = default;
            guiUndoRet = false;
            return guiUndoRet;
        }
        private bool guiZoomIn()
        {
            bool guiZoomInRet = default;
            guiZoomInRet = editorActive();
            return guiZoomInRet;
        }
        private bool guiZoomOut()
        {
            bool guiZoomOutRet = default;
            guiZoomOutRet = editorActive();
            return guiZoomOutRet;
        }
        /// <summary>
        /// Returned as a boxed bool and written to timerBackupTimer.Enabled, so the backup timer
        /// runs only while a breadboard is being edited.
        /// </summary>
        private object guiBackupTimer()
        {
            object guiBackupTimerRet = default;
            var _with8 = this;
            guiBackupTimerRet = (_with8.editorActive() & _with8.editmode);
            return guiBackupTimerRet;
        }
        /// <summary>
        /// Run and Halt differ only in the runtime test, so when an editor is active exactly one of
        /// them is enabled; for example, BreadboardActive true and runtime false enable Run and
        /// disable Halt.
        /// </summary>
        private bool guiRun()
        {
            bool guiRunRet = default;
            var _with9 = this;
            guiRunRet = ((_with9.editorActive() | _with9.JEditActive) & !_with9.runtime);
            return guiRunRet;
        }
        private bool guiHalt()
        {
            bool guiHaltRet = default;
            var _with10 = this;
            guiHaltRet = ((_with10.editorActive() | _with10.JEditActive) & _with10.runtime);
            return guiHaltRet;
        }
        private bool guiClock()
        {
            bool guiClockRet = default;
            var _with11 = this;
            guiClockRet = (_with11.BreadboardActive & _with11.editmode);
            return guiClockRet;
        }
        /// <summary>
        /// Stepping is allowed only when the simulation is not running, on either the breadboard or
        /// the JEdit side.
        /// </summary>
        private bool guiStep()
        {
            bool guiStepRet = default;
            var _with12 = this;
            guiStepRet = ((_with12.BreadboardActive | _with12.JEditActive) & !_with12.runtime);
            return guiStepRet;
        }
        /// <summary>
        /// Because editorActive() equals BreadboardActive, this reduces to JEditActive and not
        /// BreadboardActive; with a breadboard active it is false whatever the JEdit state.
        /// </summary>
        private bool guiStepOver()
        {
            bool guiStepOverRet = default;
            var _with13 = this;
            guiStepOverRet = ((_with13.editorActive() | _with13.JEditActive) & !_with13.BreadboardActive);
            return guiStepOverRet;
        }
        /// <summary>
        /// Used for both the Reset menu item and the Reset and Run menu item.
        /// </summary>
        private bool guiReset()
        {
            bool guiResetRet = default;
            var _with14 = this;
            guiResetRet = (_with14.BreadboardActive | _with14.JEditActive);
            return guiResetRet;
        }
        /// <summary>
        /// Gates the Toolbox control, so components can be picked only while a breadboard is being
        /// edited.
        /// </summary>
        private bool guiToolbarComponents()
        {
            bool guiToolbarComponentsRet = default;
            var _with15 = this;
            guiToolbarComponentsRet = (_with15.editmode & _with15.BreadboardActive);
            return guiToolbarComponentsRet;
        }
        private bool guiToolbarLinks()
        {
            bool guiToolbarLinksRet = default;
            var _with16 = this;
            guiToolbarLinksRet = ((_with16.editorActive() | _with16.JEditActive) & _with16.editmode);
            return guiToolbarLinksRet;
        }
        private bool guiJEditTools()
        {
            bool guiJEditToolsRet = default;
            guiJEditToolsRet = this.JEditActive;
            return guiJEditToolsRet;
        }
        private bool guiToolbarComponent()
        {
            bool guiToolbarComponentRet = default;
            var _with18 = this;
            guiToolbarComponentRet = (_with18.BreadboardActive & _with18.editmode);
            return guiToolbarComponentRet;
        }
        /// <summary>
        /// Shows the breadboard panel and the right-hand panel only while editing a breadboard
        /// outside JEdit; panelFrameSheet also stays visible during runtime.
        /// </summary>
        private bool guiMainPanel()
        {
            bool guiMainPanelRet = default;
            var _with19 = this;
            guiMainPanelRet = (_with19.BreadboardActive & _with19.editmode & !_with19.JEditActive);
            return guiMainPanelRet;
        }
        private bool GUIProject()
        {
            bool GUIProjectRet = default;
            var _with20 = this;
            GUIProjectRet = ((_with20.BreadboardActive | _with20.JEditActive) & _with20.editmode);
            return GUIProjectRet;
        }
        private bool guiNorroTo()
        {
            bool guiNorroToRet = default;
            var _with21 = this;
            guiNorroToRet = (_with21.BreadboardActive & _with21.editmode);
            return guiNorroToRet;
        }
        /// <summary>
        /// Requires an active breadboard in edit mode with something selected that is flagged as a
        /// mother connector.
        /// </summary>
        private bool addBreadboard()
        {
            bool addBreadboardRet = default;
            var _with22 = this;
            addBreadboardRet = (_with22.BreadboardActive & _with22.editmode & !_with22.NoComponentsSelected & _with22.isAMotherConnector);
            return addBreadboardRet;
        }
        private bool guiDelete()
        {
            bool guiDeleteRet = default;
            var _with23 = this;
            guiDeleteRet = (_with23.BreadboardActive & _with23.editmode & !_with23.JEditActive);
            return guiDeleteRet;
        }
        /// <summary>
        /// Close is enabled only when a project is open and the form is in edit mode.
        /// </summary>
        private bool guiFileClose()
        {
            var _with24 = this;
            return (_with24.projectOpen & _with24.editmode);
        }
        /// <summary>
        /// The recent-file entries mirror New and Open and are usable only while no project is
        /// open.
        /// </summary>
        private bool guimru()
        {
            return !this.projectOpen;
        }
        private bool guiArrow()
        {
            return this.editmode;
        }
        /// <summary>
        /// Rotate needs exactly one selected component: something must be selected and the
        /// selection must not be multiple.
        /// </summary>
        private bool guiRotate()
        {
            var _with27 = this;
            return _with27.BreadboardActive & _with27.editmode & !_with27.NoComponentsSelected & !_with27.MultipleComponentsSelected;
        }
        private bool getVerticalToolbar()
        {
            return this.editmode;
        }
        /// <summary>
        /// The inverse of guiArrow, so End is enabled only outside edit mode.
        /// </summary>
        private bool guiend()
        {
            return !this.editmode;
        }
        private bool guiSensors()
        {
            bool guiSensorsRet = default;
            guiSensorsRet = false;
           
            return guiSensorsRet;
        }
        /// <summary>
        /// The == operator binds tighter than &amp;, so this reads as not editmode and (runtime ==
        /// true).
        /// </summary>
        private bool guiAnimationSpeed()
        {
            var _with30 = this;
            return !_with30.editmode & _with30.runtime == true;
        }
        /// <summary>
        /// Index is compared with Visual Basic object equality, so numeric values of any type that
        /// equal 0 or 1 match. Index 0 is always allowed, 1 needs a single component on an active
        /// breadboard, and any other value returns false.
        /// </summary>
        private bool guiPDF(ref object Index)
        {
            var _with31 = this;
            if (Operators.ConditionalCompareObjectEqual(Index, 0, false))
            {
                return true;
            }
            else if (Operators.ConditionalCompareObjectEqual(Index, 1, false))
            {
                return (_with31.BreadboardActive & !_with31.NoComponentsSelected & !_with31.MultipleComponentsSelected);
            }
            
            return default;
        }
        //external
        public bool guiRuntimeForms()
        {
            bool guiRuntimeFormsRet = default;
            var _with32 = this;
            guiRuntimeFormsRet = (!_with32.editmode & _with32.BELNONORActive);

            return guiRuntimeFormsRet;
        }
        //external
        public bool guiJEditor()
        {
            bool guiJEditorRet = default;
            guiJEditorRet = true;

            return guiJEditorRet;
        }
        /// <summary>
        /// Controls the visibility of PanelTasks, which follows the Immediate flag.
        /// </summary>
        public bool guiPanelTasks() {
		bool guiPanelTasksRet = default;
		guiPanelTasksRet = (this.Immediate);
		
		return guiPanelTasksRet;
	}

        /// <summary>
        /// Follows JEditActive.
        /// </summary>
        public bool guipanelClass()
        {
            bool guipanelClassRet = default;
            guipanelClassRet = (this.JEditActive);

            return guipanelClassRet;
        }
        /// <summary>
        /// Reads a property or indexed member by name at run time through Visual Basic late
        /// binding; the extra args act as the index, as in buttons(1). A name that the target does
        /// not have raises an exception from the late binder.
        /// </summary>
        private static object lateGet(object target, string name, params object[] args)
        {
            return NewLateBinding.LateGet(target, null, name, args, null, null, null);
        }
        /// <summary>
        /// Writes one property by name on a late-bound object, passing the value as the single
        /// argument.
        /// </summary>
        private static void lateSet(object target, string name, object value)
        {
            NewLateBinding.LateSetComplex(target, null, name, new object[] { value }, null, null, false, true);
        }
        /// <summary>
        /// frm is used only through member names, so every control named below must exist on the
        /// form or the late binder throws partway through the update. With freeze set the whole
        /// call does nothing. Application.DoEvents first processes pending window messages, so
        /// event handlers may run, and may change these flags, before the controls are written.
        /// </summary>
        public void updateEnables(ref object frm)
        {
            if (!freeze)
            {
                System.Windows.Forms.Application.DoEvents();

                var _with35 = this;
                var _with36 = frm;
                // Toolbar buttons are addressed by index, and indexes 4, 8, 10 and 17 are not set
                // here.
                var toolbarMain = lateGet(_with36, "ToolbarMain");

                lateSet(lateGet(toolbarMain, "buttons", (short)1), "enabled", _with35.guiNew());
                lateSet(lateGet(toolbarMain, "buttons", (short)2), "enabled", _with35.guiOpen());
                lateSet(lateGet(toolbarMain, "buttons", (short)3), "enabled", _with35.guiSave());

                lateSet(lateGet(toolbarMain, "buttons", (short)5), "enabled", _with35.guiCut());
                lateSet(lateGet(toolbarMain, "buttons", (short)6), "enabled", _with35.guiCopy());
                lateSet(lateGet(toolbarMain, "buttons", (short)7), "enabled", _with35.guiPaste());
               
                lateSet(lateGet(toolbarMain, "buttons", (short)9), "enabled", _with35.guiUndo());

                
                lateSet(lateGet(toolbarMain, "buttons", (short)11), "enabled", _with35.guiRun());
                lateSet(lateGet(toolbarMain, "buttons", (short)12), "enabled", _with35.guiHalt());
                lateSet(lateGet(toolbarMain, "buttons", (short)13), "enabled", _with35.guiStep());
                lateSet(lateGet(toolbarMain, "buttons", (short)14), "enabled", _with35.guiStepOver());
                lateSet(lateGet(toolbarMain, "buttons", (short)15), "enabled", _with35.guiReset());

                lateSet(lateGet(toolbarMain, "buttons", (short)16), "enabled", _with35.guiend());
             

                lateSet(lateGet(toolbarMain, "buttons", (short)18), "enabled", _with35.guiSensors());

                // The menu items use the same predicates as the matching toolbar buttons, so both
                // stay in step after each update.
                lateSet(lateGet(_with36, "mnuFileNew"), "Enabled", _with35.guiNew());
                lateSet(lateGet(_with36, "mnuFileOpen"), "Enabled", _with35.guiOpen());
                lateSet(lateGet(_with36, "mnuFileSave"), "Enabled", _with35.guiSave());
                lateSet(lateGet(_with36, "mnuFileSaveAs"), "Enabled", _with35.guiSave());
                lateSet(lateGet(_with36, "mnuEditCut"), "Enabled", _with35.guiCut());
                lateSet(lateGet(_with36, "mnuEditcopy"), "Enabled", _with35.guiCopy());
                lateSet(lateGet(_with36, "mnuEditPaste"), "Enabled", _with35.guiPaste());
                lateSet(lateGet(_with36, "mnuEditUndo"), "Enabled", _with35.guiUndo());
                lateSet(lateGet(_with36, "mnuSimulationRun"), "Enabled", _with35.guiRun());
                lateSet(lateGet(_with36, "mnuSimulationHalt"), "Enabled", _with35.guiHalt());
                lateSet(lateGet(_with36, "mnuSimulationStep"), "Enabled", _with35.guiStep());
                lateSet(lateGet(_with36, "mnuStepOver"), "Enabled", _with35.guiStepOver());
                lateSet(lateGet(_with36, "mnuSimulationReset"), "Enabled", _with35.guiReset());
                lateSet(lateGet(_with36, "mnuSimulationResetandRun"), "Enabled", _with35.guiReset());
                lateSet(lateGet(_with36, "mnuEditDelete"), "Enabled", _with35.guiDelete());
                lateSet(lateGet(_with36, "mnuFileClose"), "Enabled", _with35.guiFileClose());
                lateSet(lateGet(_with36, "mnuEnd"), "Enabled", _with35.guiend());
                lateSet(lateGet(_with36, "mnuRobotSensors"), "Enabled", _with35.guiSensors());
                // Five recent-file menu entries, indexes 0 through 4, plus mruMore, all share the
                // guimru result.
                for (short ii = 0; ii <= 4; ii++)
                {
                    lateSet(lateGet(_with36, "mru", ii), "Enabled", _with35.guimru());
                }
                lateSet(lateGet(_with36, "mruMore"), "Enabled", _with35.guimru());

                lateSet(lateGet(_with36, "panelFrameSheet"), "Visible", _with35.guiMainPanel() | _with35.runtime);
                lateSet(lateGet(_with36, "panelBreadboard"), "Visible", _with35.guiMainPanel());
                // frame3D also depends on the module-level flag modBELNONOR.globalvisible3D and is
                // shown only while running with that flag set.
                lateSet(lateGet(_with36, "frame3D"), "Visible", _with35.runtime & modBELNONOR.globalvisible3D);
                lateSet(lateGet(_with36, "RightPanelMain"), "Visible", _with35.guiMainPanel());
                // setMode on the view manager receives the inverse of editmode, which is true
                // outside edit mode.
                NewLateBinding.LateCall(lateGet(_with36, "myRHSViewManager"), null, "setMode", new object[] { !_with35.editmode }, null, null, null, true);

                lateSet(lateGet(_with36, "Toolbar1"), "Visible", _with35.runtime);
                lateSet(lateGet(_with36, "mnuToolsOptions"), "Enabled", _with35.projectOpen);

                lateSet(lateGet(_with36, "Toolbox"), "Enabled", _with35.guiToolbarComponents());
                // The top toolbar strip is 900 twips tall with a project open and 450 without;
                // TwipsToPixelsY converts using the screen's vertical resolution, giving 60 and 30
                // pixels at 15 twips per pixel.
                if (_with35.projectOpen)
                {
                    lateSet(lateGet(_with36, "picTopToolbars"), "Height", Support.TwipsToPixelsY(900));
                }
                else
                {
                    lateSet(lateGet(_with36, "picTopToolbars"), "Height", Support.TwipsToPixelsY(450));
                }
                lateSet(lateGet(_with36, "panel", 2), "Enabled", _with35.guiNorroTo());
                lateSet(lateGet(_with36, "timerBackupTimer"), "Enabled", _with35.guiBackupTimer());
                // The immediate timer runs only when Immediate is set and the simulation is
                // running.
                lateSet(lateGet(_with36, "TimerImmediate"), "Enabled", _with35.Immediate & _with35.runtime);
                // Records PanelTasks visibility before it is changed, so that the form's
                // resize_Renamed layout pass runs only when visibility actually flips. For
                // example, if the panel is visible and Immediate becomes false, tmp is true and
                // the new value is false, so resize_Renamed is called.
                var tmp = Conversions.ToBoolean(lateGet(lateGet(_with36, "PanelTasks"), "Visible"));
                lateSet(lateGet(_with36, "PanelTasks"), "Visible", _with35.guiPanelTasks());
                if (Operators.ConditionalCompareObjectNotEqual(tmp, lateGet(lateGet(_with36, "PanelTasks"), "Visible"), false))
                {
                    NewLateBinding.LateCall(_with36, null, "resize_Renamed", new object[0], null, null, null, true);
                }
           }
           
        }
        /// <summary>
        /// Sets only the listed flags; the others, such as freeze, LinkSelected and Immediate, keep
        /// their current values, which are false on a new instance.
        /// </summary>
        public void initialState()
        {
            var _with37 = this;
            _with37.editmode = true;
            _with37.runtime = false;
            _with37.BreadboardActive = false;
            _with37.NoComponentsSelected = true;
            _with37.MultipleComponentsSelected = false;
            _with37.CopyBufferEmpty = true;
            _with37.UndoBufferEmpty = false;
            _with37.BELNONORActive = true;
            _with37.projectOpen = false;
            _with37.JEditActive = false;
        }
        void Class_Initialize_Renamed()
        {
            initialState();
        }
        /// <summary>
        /// Construction runs initialState through Class_Initialize_Renamed, so a new instance
        /// starts in edit mode with no project open.
        /// </summary>
        public guiEnables()
        {
            Class_Initialize_Renamed();
        }
    }
}
