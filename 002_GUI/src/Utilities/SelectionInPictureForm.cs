using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Agora.Utilities
{
    /// <summary>
    /// Form that shows an image and lets the user drag a rectangle on it with the left mouse
    /// button. The rectangle is kept in image pixel coordinates.
    /// </summary>
    public class SelectionInPictureForm : Form
    {
        #region Attributes.
        /// <summary>
        /// Image shown in the picture box.
        /// </summary>
        private Bitmap _OriginalImage = null;

        /// <summary>
        /// Point where the left button went down, in image coordinates.
        /// </summary>
        private Point _DragStart;

        /// <summary>
        /// True while the left button is held down on the image.
        /// </summary>
        private bool _Dragging = false;

        /// <summary>
        /// Picture box showing the image, sized to it.
        /// </summary>
        private PictureBox _PictureBox;
        #endregion

        #region Accessors.
        /// <summary>
        /// Get or set the image the selection is made on.
        /// </summary>
        public Bitmap OriginalImage
        {
            get { return _OriginalImage; }
            set
            {
                _OriginalImage = value;
                _PictureBox.Image = value;
                Selection = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Get the rectangle selected on the image, in image pixel coordinates.
        /// </summary>
        public Rectangle Selection { get; private set; }
        #endregion

        #region Constructor/Destructor.
        /// <summary>
        /// Constructor.
        /// </summary>
        public SelectionInPictureForm()
        {
            // The picture box sizes itself to the image and sits in a scrolling panel, so mouse
            // coordinates on it are image coordinates whatever the scroll position.
            _PictureBox = new PictureBox();
            _PictureBox.Name = "pictureBox";
            _PictureBox.Location = new Point(0, 0);
            _PictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            _PictureBox.Cursor = Cursors.Cross;
            _PictureBox.MouseDown += new MouseEventHandler(this.pictureBox_MouseDown);
            _PictureBox.MouseMove += new MouseEventHandler(this.pictureBox_MouseMove);
            _PictureBox.MouseUp += new MouseEventHandler(this.pictureBox_MouseUp);
            _PictureBox.Paint += new PaintEventHandler(this.pictureBox_Paint);

            Panel panelImage = new Panel();
            panelImage.Name = "pnlImage";
            panelImage.Dock = DockStyle.Fill;
            panelImage.AutoScroll = true;
            panelImage.Controls.Add(_PictureBox);

            Panel panelButtons = new Panel();
            panelButtons.Name = "pnlButtons";
            panelButtons.Dock = DockStyle.Bottom;
            // Sized to the form's width before the anchored buttons are added to it.
            panelButtons.Size = new Size(640, 50);
            panelButtons.Controls.Add(NewButton("buttonOK", "OK", 460, this.buttonOK_Click));
            panelButtons.Controls.Add(NewButton("buttonCancel", "Cancel", 550, this.buttonCancel_Click));

            // The fill panel is added first so that the docked bottom panel keeps its place.
            Controls.Add(panelImage);
            Controls.Add(panelButtons);
            ClientSize = new Size(640, 480);
            Name = "SelectionInPictureForm";
            Text = "Select a zone on the image";

            DialogResult = DialogResult.None;
            Selection = Rectangle.Empty;
        }
        #endregion

        #region Methods.
        /// <summary>
        /// A button of the bottom panel, kept at the right edge of the form.
        /// </summary>
        private static Button NewButton(string name, string text, int x, EventHandler click)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = text;
            button.Location = new Point(x, 10);
            button.Size = new Size(80, 30);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Rectangle between the drag start and that point, kept inside the image.
        /// </summary>
        private Rectangle GetDragRectangle(Point p)
        {
            Rectangle r = Rectangle.FromLTRB(Math.Min(_DragStart.X, p.X), Math.Min(_DragStart.Y, p.Y),
                                             Math.Max(_DragStart.X, p.X), Math.Max(_DragStart.Y, p.Y));
            if (_OriginalImage != null)
            {
                r.Intersect(new Rectangle(0, 0, _OriginalImage.Width, _OriginalImage.Height));
            }
            return r;
        }
        #endregion

        #region Event handlers.
        private void pictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            _Dragging = true;
            _DragStart = e.Location;
            Selection = GetDragRectangle(e.Location);
            _PictureBox.Invalidate();
        }

        private void pictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_Dragging)
                return;

            Selection = GetDragRectangle(e.Location);
            _PictureBox.Invalidate();
        }

        private void pictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (!_Dragging || e.Button != MouseButtons.Left)
                return;

            _Dragging = false;
            Selection = GetDragRectangle(e.Location);
            _PictureBox.Invalidate();
        }

        /// <summary>
        /// Draws the selection over the image, during the drag and after it.
        /// </summary>
        private void pictureBox_Paint(object sender, PaintEventArgs e)
        {
            if (Selection.Width <= 0 && Selection.Height <= 0)
                return;

            using (Pen pen = new Pen(Color.Red))
            {
                pen.DashStyle = DashStyle.Dash;
                e.Graphics.DrawRectangle(pen, Selection);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion
    }
}
