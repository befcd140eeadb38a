// Stand-in for FarPoint Spread for Windows Forms: the key maps (keystroke -> action) of the control.
using System.Collections.Generic;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>A key with its modifiers.</summary>
    public class Keystroke
    {
        public Keystroke(Keys keyCode, Keys modifiers)
        {
            KeyCode = keyCode & Keys.KeyCode;
            Modifiers = modifiers & Keys.Modifiers;
        }
        public Keys KeyCode { get; }
        public Keys Modifiers { get; }
        public override bool Equals(object obj)
        {
            Keystroke k = obj as Keystroke;
            return k != null && k.KeyCode == KeyCode && k.Modifiers == Modifiers;
        }
        public override int GetHashCode() { return (int)(KeyCode | Modifiers); }
    }

    /// <summary>The actions the control performs for keystrokes; Put replaces one.</summary>
    public class InputMap
    {
        private readonly Dictionary<Keystroke, SpreadActions> map = new Dictionary<Keystroke, SpreadActions>();

        internal InputMap(bool editing)
        {
            Put(new Keystroke(Keys.Up, Keys.None), SpreadActions.MoveToPreviousRow);
            Put(new Keystroke(Keys.Down, Keys.None), SpreadActions.MoveToNextRow);
            Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
            Put(new Keystroke(Keys.Enter, Keys.Shift), SpreadActions.MoveToPreviousRow);
            Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.MoveToNextColumnWrap);
            Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousColumnWrap);
            Put(new Keystroke(Keys.PageDown, Keys.None), SpreadActions.MoveToNextPageOfRows);
            Put(new Keystroke(Keys.PageUp, Keys.None), SpreadActions.MoveToPreviousPageOfRows);
            Put(new Keystroke(Keys.PageDown, Keys.Control), SpreadActions.MoveToNextSheet);
            Put(new Keystroke(Keys.PageUp, Keys.Control), SpreadActions.MoveToPreviousSheet);
            Put(new Keystroke(Keys.Escape, Keys.None), SpreadActions.CancelEditing);
            if (!editing)
            {
                // In the editor the caret keys stay with the editor.
                Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.MoveToPreviousColumn);
                Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.MoveToNextColumn);
                Put(new Keystroke(Keys.Home, Keys.None), SpreadActions.MoveToFirstColumn);
                Put(new Keystroke(Keys.End, Keys.None), SpreadActions.MoveToLastColumn);
                Put(new Keystroke(Keys.F2, Keys.None), SpreadActions.StartEditing);
                Put(new Keystroke(Keys.Delete, Keys.None), SpreadActions.ClearCell);
            }
        }

        /// <summary>Maps a keystroke to an action (SpreadActions.None: the control does nothing with it).</summary>
        public void Put(Keystroke k, SpreadActions action)
        {
            map[k] = action;
        }

        /// <summary>The action mapped to a keystroke, or null.</summary>
        public SpreadActions? Get(Keystroke k)
        {
            SpreadActions a;
            return map.TryGetValue(k, out a) ? a : (SpreadActions?)null;
        }
    }
}
