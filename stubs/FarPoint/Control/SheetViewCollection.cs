// Stand-in for FarPoint Spread for Windows Forms: the sheets of a FpSpread (fpSpread.Sheets).
using System;
using System.Collections;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
    /// <summary>The ordered sheets of one FpSpread; each sheet added is linked to the spread (SheetView.FpSpread).</summary>
    public class SheetViewCollection : IEnumerable<SheetView>
    {
        private readonly FpSpread owner;
        private readonly List<SheetView> items = new List<SheetView>();

        internal SheetViewCollection(FpSpread owner)
        {
            this.owner = owner;
        }

        /// <summary>Number of sheets; setting it adds new sheets "SheetN" at the end or removes the last ones.</summary>
        public int Count
        {
            get { return items.Count; }
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException("value");
                while (items.Count > value) RemoveAt(items.Count - 1);
                while (items.Count < value)
                {
                    SheetView sv = new SheetView();
                    sv.SheetName = "Sheet" + (items.Count + 1);
                    Add(sv);
                }
            }
        }

        /// <summary>The sheet at an index; setting it puts another sheet (possibly of another spread) in its place.</summary>
        public SheetView this[int index]
        {
            get { return items[index]; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                SheetView old = items[index];
                if (ReferenceEquals(old, value)) return;
                int at = items.IndexOf(value);
                if (at >= 0) { items.RemoveAt(at); if (at < index) index--; }
                Detach(old);
                items[index] = value;
                Attach(value);
                owner.OnSheetsChanged();
            }
        }

        public int Add(SheetView sheet)
        {
            Insert(items.Count, sheet);
            return items.Count - 1;
        }

        public void AddRange(SheetView[] sheets)
        {
            foreach (SheetView s in sheets) Add(s);
        }

        public void Insert(int index, SheetView sheet)
        {
            if (sheet == null) throw new ArgumentNullException("sheet");
            int at = items.IndexOf(sheet);
            if (at >= 0) { items.RemoveAt(at); if (at < index) index--; }
            items.Insert(index, sheet);
            Attach(sheet);
            owner.OnSheetsChanged();
        }

        public void Remove(SheetView sheet)
        {
            int at = items.IndexOf(sheet);
            if (at >= 0) RemoveAt(at);
        }

        public void RemoveAt(int index)
        {
            SheetView old = items[index];
            items.RemoveAt(index);
            Detach(old);
            owner.OnSheetsRemoved(index);
        }

        public void Clear()
        {
            while (items.Count > 0) RemoveAt(items.Count - 1);
        }

        public int IndexOf(SheetView sheet)
        {
            return items.IndexOf(sheet);
        }

        public bool Contains(SheetView sheet)
        {
            return items.Contains(sheet);
        }

        public IEnumerator<SheetView> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }

        private void Attach(SheetView sheet)
        {
            // A sheet belongs to one spread: taken from another one, it leaves it.
            FpSpread from = sheet.FpSpread;
            if (from != null && from != owner) from.Sheets.Remove(sheet);
            sheet.FpSpread = owner;
        }

        private void Detach(SheetView sheet)
        {
            if (sheet.FpSpread == owner) sheet.FpSpread = null;
            owner.ForgetSheet(sheet);
        }
    }
}
