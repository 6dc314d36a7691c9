/*
 * Draws a gradient caption bar in a PictureBox and puts a 21-pixel square button at its top-left
 * corner. OnPaint passes the control, its own Text field and a text offset of 25 to
 * Utils.PanelCaptionPaint, so the caption starts at x = 3 + 25 = 28, just past the button. A click
 * on the button is passed on through the Click event declared here, which hides the PictureBox
 * Click event for code that holds a GroupCaption reference.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace DLStreamLib
{
	#region GroupCaption [class]
	#region [DesignTimeVisible(false)]	-> hides class from toolbox IDE
	[DesignTimeVisible(false)]
	#endregion
	#region Class [GroupCaption]
	// group caption
	public class GroupCaption : PictureBox
	{
		#region Public Members

		/// <summary>
		/// Public field that hides Control.Text; only this field reaches the painted caption, so
		/// setting Text through a base Control reference leaves the caption unchanged.
		/// </summary>
		public String			Text			= "Panel name";
		
		private ImageList		imgList;
		public Button			CloseButton;

		#endregion

		#region Private Members

		#endregion

		#region GroupCaption::GroupCaption [public constructor]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// constructor
		public GroupCaption()
		{
			InitializeComponent();
		}
		#endregion

		#region GroupCaption::GroupCaption [public constructor]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// constructor (container)
		public GroupCaption(System.ComponentModel.IContainer container)
		{
			InitializeComponent();
			// Registering with the container lets the container dispose this control along with
			// its other components.
			container.Add(this);
		}
		#endregion

		#region GroupCaption::Paint [protected overridable method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// paint
		protected override void OnPaint(PaintEventArgs e)
		{
            // Passing false draws the unselected look, which uses inactive caption colours and a
            // bold menu font.
            Utils.PanelCaptionPaint(this, e.Graphics, false, Text, 25);
		}
		#endregion

		#region GroupCaption::InitializeComponent [private method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// intialization
		private void InitializeComponent()
		{
			imgList 				= new ImageList();
			imgList.TransparentColor= Color.White;
			imgList.ImageSize 		= new Size(11, 11);

			CloseButton 			= new Button();
			CloseButton.Left 		= 0;
			CloseButton.Top			= 0;
			CloseButton.Width 		= 11 + 9 + 1;
			CloseButton.Height 		= 11 + 9 + 1;
			CloseButton.Parent 		= this;
			CloseButton.ImageList 	= imgList;
			CloseButton.ImageIndex 	= 0;
			CloseButton.Click 		+= new System.EventHandler(CloseButton_Click);
		}
		#endregion

		#region GroupCaption::Click [public event]
		EventHandler m_click;
		public event EventHandler Click
		{
			#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
			[MethodImpl(MethodImplOptions.NoInlining)]
			#endregion
			add
			{
				EventHandler d;
				EventHandler d2;
				// Adds without a lock: the handler is combined with the delegate read last, and
				// the result is swapped in only if the field still holds that same delegate; if
				// another thread changed it in the meantime, the loop retries with the newer
				// value, so no handler is lost.
				d=this.m_click;
				do
				{
					d2=d;
					EventHandler d3=(EventHandler)System.Delegate.Combine(d2, value);
					d=System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.m_click, d3, d2);
				}while((object)d!=(object)d2);
			}

			#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
			[MethodImpl(MethodImplOptions.NoInlining)]
			#endregion
			remove
			{
				EventHandler d;
				EventHandler d2;
				d=this.m_click;
				do
				{
					d2=d;
					// Uses the same retry loop as add; removing a handler that was never added
					// leaves the list as it was.
					EventHandler d3=(EventHandler)System.Delegate.Remove(d2, value);
					d=System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.m_click, d3, d2);
				}while((object)d!=(object)d2);
			}
		}
		#endregion

		#region GroupCaption::CloseButton_Click [private method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		private void CloseButton_Click(Object sender, EventArgs e)
		{
			// The sender passed on is the close button, not this caption.
			if (this.m_click != null)
				this.m_click(sender, e);
		}
		#endregion
	}
	#endregion
	#endregion // GroupCaption [class]
}
