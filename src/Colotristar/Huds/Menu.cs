/*
 * Keeps an ordered list of labelled items with handlers and a selected index, which Up and Down
 * move. TriggerSelected calls the selected item's handler. Draw sizes and places the inherited
 * panel from the widest item, draws it through base.Draw, then writes one centred line per item
 * through the ITextWriter.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Colotristar.Huds
{
    /// <summary>
    /// A list of items, one of them selected, centred on a 1280x720 screen. Triggering calls the
    /// selected item's handler with the item's id as sender.
    /// </summary>
    class Menu : HudPanel
    {
        private class Item
        {
            public string Text;
            public string Id;
            public EventHandler Handler;
        }

        private ITextWriter textWriter;
        private List<Item> items = new List<Item>();
        /// <summary>
        /// Items are only ever added, so this index stays in range once the list holds at least one
        /// item.
        /// </summary>
        private int selected = 0;

        public bool Visible = true;

        public Menu(ITextWriter textWriter)
            : base()
        {
            this.textWriter = textWriter;
            this.ColorFrame = Color.White;
            this.OpacityFrame = 150;
            this.ColorPanel = Color.Black;
            this.OpacityPanel = 200;
        }

        public void AddItem(string text, string id, EventHandler handler)
        {
            Item item = new Item();
            item.Text = text;
            item.Id = id;
            item.Handler = handler;
            this.items.Add(item);
        }

        /// <summary>
        /// The selection wraps around at both ends.
        /// </summary>
        public void Up()
        {
            // Adding Count - 1 instead of subtracting 1 keeps the left operand non-negative, since
            // C# % keeps the sign. With 3 items, 0 becomes 2. With no items, % by zero throws
            // DivideByZeroException.
            this.selected = (this.selected + this.items.Count - 1) % this.items.Count;
        }

        public void Down()
        {
            // With 3 items, 2 becomes 0.
            this.selected = (this.selected + 1) % this.items.Count;
        }

        public void TriggerSelected()
        {
            Item item = this.items[this.selected];
            if (item.Handler != null)
            {
                // The sender is the item's id string, so one handler can serve several items.
                item.Handler(item.Id, EventArgs.Empty);
            }
        }

        public override void Draw()
        {
            if (!this.Visible) { return; }
            const int Spacing = 40;

            int maxLength = 0;
            foreach (Item item in this.items)
            {
                // Every item is measured with its arrows, so the panel fits whichever item is
                // selected.
                maxLength = Math.Max(maxLength, this.textWriter.MeasureText("Arial28", "> " + item.Text + " <"));
            }
            // This adds a 20-pixel margin on each side inside the frame. A widest text of 300 with
            // FrameWidth 3 gives a width of 346.
            this.Width = maxLength + 2 * (int)this.FrameWidth + 40;
            this.Height = this.items.Count * Spacing + 2 * (int)this.FrameWidth + 40;
            // The panel is centred vertically but its top never goes above 160. With 3 items the
            // height is 166, so the top is 277.
            this.Top = Math.Max((720 - (int)this.Height) / 2, 160);
            this.Left = (1280 - (int)this.Width) / 2;

            base.Draw();
            // Text starts 20 pixels below the inner edge of the frame.
            int textVerticalPos = (int)this.Top + (int)this.FrameWidth + 20;
            for (int index = 0; index < this.items.Count; index++)
            {
                // The selected item is marked with arrows and drawn in yellow.
                string text = this.items[index].Text;
                Color color = Color.White;
                if (index == this.selected)
                {
                    text = "> " + text + " <";
                    color = Color.Yellow;
                }
                // Each line is centred on x = 640 by its own measured width.
                int left = this.textWriter.MeasureText("Arial28", text) / 2;
                this.textWriter.WriteText("Arial28", 640 - left, textVerticalPos, color, text);
                textVerticalPos += Spacing;
            }
        }
    }
}
