/*
 * A 360 by 24 panel with a thin dark border that lays out three labelled TimeEdit boxes in one
 * row, for an offset, a cut time and a chapter time. Setting FrameRate stores the value and passes
 * it to each box that exists. A double-click in any box is passed to the public MouseDoubleClick
 * delegate, with that box as sender. Dispose releases the labels and boxes before the panel
 * itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace DLStreamLib
{
	#region TimePanel [class]
	#region [DesignTimeVisible(false)]	-> hides class from toolbox IDE
	[DesignTimeVisible(false)]
	#endregion
	#region Class [TimePanel]
	// time edit and last panels
	public class TimePanel : Panel
	{
		#region Public Members

		// label 1
		public Label		Label1;
		// time edit 1
		public TimeEdit 	TEOffset;

		// label 2
		public Label 		Label2;
		// time edit 2
		public TimeEdit 	TECut;

		// label 3
		public Label 		Label3;
		// time edit 3
		public TimeEdit 	TEDuration;

		// on double click mouse event
		public MouseEventHandler 	MouseDoubleClick;

		#endregion

		#region Private Members

		#endregion

		#region FrameRate	[public property]
		/// <summary>
		/// Starts at 0, while each TimeEdit starts with its own FrameRate of 1, so the boxes keep
		/// mode 1 until this property is set.
		/// </summary>
		private Int32		m_FrameRate;
		// frame rate
		public Int32 FrameRate
		{
			#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
			[MethodImpl(MethodImplOptions.NoInlining)]
			#endregion
			get
			{
				return m_FrameRate;
			}
			#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
			[MethodImpl(MethodImplOptions.NoInlining)]
			#endregion
			set
			{
				m_FrameRate = value;

				#region Checks
				// Every box gets the same mode, so all three parse and format times the same way.
				if (TEOffset != null)
					TEOffset.FrameRate = value;

				if (TECut != null)
					TECut.FrameRate = value;

				if (TEDuration != null)
					TEDuration.FrameRate = value;
				#endregion
			}
		}
		#endregion

		#region TimePanel::Dispose [public method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// dispose
		public new void Dispose()
		{
			// Declared new, so this runs only through a TimePanel-typed reference; a call through
			// Control or IDisposable goes straight to the base Dispose.
			if (Label1 != null)
				Label1.Dispose();
				
			if (Label2 != null)
				Label2.Dispose();
			
			if (Label3 != null)
				Label3.Dispose();

			if (TEOffset != null)
				TEOffset.Dispose();
				
			if (TECut != null)
				TECut.Dispose();
				
			if (TEDuration != null)
				TEDuration.Dispose();

			base.Dispose(); // panel dispose
		}
		#endregion

		#region TimePanel::OnTEMouseDoubleClick [private method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// on double click signal
		private void OnTEMouseDoubleClick(Object sender, MouseEventArgs e)
		{
			// MouseDoubleClick is a plain delegate field, not an event, so callers assign or
			// combine handlers on it directly; nothing is called while it is null.
			if(MouseDoubleClick != null)
				MouseDoubleClick(sender, e); // handle
		}
		#endregion

		#region TimePanel::InitializeComponent	[private method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		/// <summary>
		/// Only TEOffset gets IsSigned, so only the offset box takes a leading sign.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// initialization
		private void InitializeComponent()
		{
			this.Height = 24;
			this.Width = 360;
			
			Label1 = new Label();
			Label1.Parent = this;
			Label1.Top	= 5;
			Label1.Left	= 1;
			Label1.Width 	= 40;
			Label1.Height	= 18;
			Label1.Text	= "OFFSET";

			TEOffset = new TimeEdit();
			TEOffset.Parent =this;
			TEOffset.Top = 2;
			TEOffset.Left= 41;
			TEOffset.Height = 18;
			TEOffset.Width = 74;
			TEOffset.IsSigned = true;
			TEOffset.MouseDoubleClick += new MouseEventHandler(this.OnTEMouseDoubleClick);

			Label2 = new Label();
			Label2.Parent = this;
			Label2.Top = 5;
			Label2.Left = 120;
			Label2.Width = 30;
			Label2.Height = 18;
			Label2.Text = "CUT";

			TECut = new TimeEdit();
			TECut.Parent = this;
			TECut.Top=2;
			TECut.Left = 150;
			TECut.Height = 18;
			TECut.Width=74;
			TECut.MouseDoubleClick += new MouseEventHandler(this.OnTEMouseDoubleClick);

			Label3 = new Label();
			Label3.Parent = this;
			Label3.Top = 5;
			Label3.Left = 230;
			Label3.Width = 50;
			Label3.Height = 18;
			Label3.Text = "CHAPTER";

			TEDuration = new TimeEdit();
			TEDuration.Parent = this;
			TEDuration.Top = 2;
			TEDuration.Left = 280;
			TEDuration.Height = 18;
			TEDuration.Width = 74;
			TEDuration.MouseDoubleClick += new MouseEventHandler(this.OnTEMouseDoubleClick);
		}
		#endregion

		#region TimePanel::TimePanel [public constructor (container)]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// constructor
		public TimePanel(System.ComponentModel.IContainer container)
		{	
			InitializeComponent();
			// Adding the panel to the container lets the container dispose it along with its other
			// components.
			container.Add(this);
		}
		#endregion

		#region TimePanel::TimePanel [public constructor]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// constructor
		public TimePanel()
		{
			InitializeComponent();
		}
		#endregion

		#region TimePanel::OnPaint	[protected overridable method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// paint
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(this.BackColor);

			// Width - 1 and Height - 1 keep the right and bottom edges of the one-pixel border
			// inside the client area; e.g. at 360 by 24 those lines fall on x = 359 and y = 23.
			Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
			e.Graphics.DrawRectangle(new Pen(SystemColors.ControlDarkDark), rect);
		}
		#endregion
	}
	#endregion
	#endregion // TimePanel [class]
}
