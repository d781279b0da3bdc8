using BELNONOR.Core;
using com.solvaria.interfaces;
using com.solvaria.parameters;
using Xunit;

namespace BELNONOR.Tests
{
    /// <summary>
    /// The application core (issue 5): the undo and redo stacks of a design sheet, on the sheet a
    /// breadboard query makes (a DesignSheet without a window).
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// A value that records its old state on the sheet before each change and restores it
        /// on undo, recording the state it undoes, as Component does for SetProperty.
        /// </summary>
        class Setting : IUndoActionListener
        {
            public string Value = "A";

            public void Set(IUndoManager sheet, string value)
            {
                sheet.UndoSnapshot();
                sheet.AppendUndo(UndoableAction.SetProperty, this, Value);
                Value = value;
            }

            public void Undo(IUndoManager manager, IUndoAction action)
            {
                manager.AppendUndo(UndoableAction.SetProperty, this, Value);
                Value = (string)action.ActionParam;
            }
        }

        static DesignSheet Sheet() => new BreadboardQuery(null, null);

        [Fact]
        public void UndoStepsBackAndRedoForwardThroughEdits()
        {
            DesignSheet sheet = Sheet();
            Setting s = new Setting();
            s.Set(sheet, "B");
            s.Set(sheet, "C");

            sheet.Undo();
            Assert.Equal("B", s.Value);
            sheet.Undo();
            Assert.Equal("A", s.Value);
            sheet.Redo();
            Assert.Equal("B", s.Value);
            sheet.Redo();
            Assert.Equal("C", s.Value);
        }

        [Fact]
        public void NewEditAfterUndoDropsTheRedoLine()
        {
            DesignSheet sheet = Sheet();
            Setting s = new Setting();
            s.Set(sheet, "B");
            sheet.Undo();
            s.Set(sheet, "D");

            sheet.Redo();
            Assert.Equal("D", s.Value);
            sheet.Undo();
            Assert.Equal("A", s.Value);
        }

        [Fact]
        public void OneUndoStepRestoresTheStateBeforeItsGroup()
        {
            DesignSheet sheet = Sheet();
            Setting s = new Setting();
            sheet.UndoSnapshot();
            // Two changes in one group: only the first recorded state is kept.
            sheet.AppendUndo(UndoableAction.SetProperty, s, s.Value);
            s.Value = "B";
            sheet.AppendUndo(UndoableAction.SetProperty, s, s.Value);
            s.Value = "C";

            sheet.Undo();
            Assert.Equal("A", s.Value);
        }
    }
}
