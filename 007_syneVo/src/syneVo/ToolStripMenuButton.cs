namespace syneVo
{
    using System.Windows.Forms;

    /// <summary>
    /// Eigenes ToolStripMenuButton-Steuerelement mit Menüpunkt und Click-Ereignisauslöser ohne Kontextmenü
    /// Das normale DropDownMenu taucht standardmäßig immer nach unten rechts auf
    /// </summary>
    public class ToolStripMenuButton : ToolStripButton
    {
        /// <summary>
        /// DropDown-Menu-Eigenschaft
        /// </summary>
        public ContextMenuStrip Menu { get; set; }

        /// <summary>
        /// Konstruktor von ToolStripMenuButton
        /// </summary>
        public ToolStripMenuButton()
        {
            this.Menu = new ContextMenuStrip();
            this.Menu.ShowImageMargin = false;
            this.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Size = new System.Drawing.Size(23, 22);
        }

        /// <summary>
        /// On-Maus-Runter-Ereignis
        /// </summary>
        /// <param name="mevent">Maus-Ereignisparameter</param>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);

            // Check if a menu is attached and the left mouse button has clicked on the button
            if (this.Menu != null && mevent.Button == MouseButtons.Left)
            {
                // Calculates the required height for rendering with all items
                this.Menu.AutoSize = true;
                int oldHeight = this.Menu.Height;
                this.Menu.AutoSize = false;

                // Makes sure that the menu height is backed up
                this.Menu.Height = oldHeight;

                // Makes sure that the menu width is backed up. 
                //The width value is set ot the width of the firstmenu item
                if (this.Menu.Items.Count > 0)
                {
                    // Example: with Padding.Left 2 and a first item 120 wide, the menu becomes 124
                    // wide; wider later items are cut off at that width.
                    this.Menu.Width = 2 * this.Menu.Padding.Left + this.Menu.Items[0].Width;
                }

                // Calculates the bottom left point of this control
                var menuPos = this.Parent.PointToScreen(System.Drawing.Point.Empty);
                var menuTlc = new System.Drawing.Point(menuPos.X + this.Bounds.X, menuPos.Y + this.Parent.Height);

                // Finally, show the popup menu under the menu button
                this.Menu.Show(menuTlc);
            }
        }

        /// <summary>
        /// Zeichnen des Steuerelements
        /// </summary>
        /// <param name="pevent">Zeichen-Ereignisparameter</param>
        [System.Diagnostics.DebuggerStepThrough]
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
        }
    }
}
