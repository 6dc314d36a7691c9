/*
 * A timed mark on a playlist, edited through the property grid. Its persisted time is TimePTS. The
 * Time property converts TimePTS to and from a frame string, using the frame rate of the PlayItem
 * that holds the mark; it finds that item through Project.PlayLists. If there is no project, no
 * playlists or no owning item, the rate falls back to 1. ObjectIDEditor opens a modal TimeEditForm
 * that can change both the time and RefToPI. Clone and Clone2 copy the mark into the current and
 * PlayMark2 shapes.
 */
using BDEditor.Project.Element;
using Muxer.ObjectEditorAttributes;
using BDEditor.Utils;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace BDEditor.Project.PlayLists
{
	public class PlayMark : BBElement
	{
		/// <summary>
		/// Property-grid editor attached to Time, letting the user pick a time and a PlayItem
		/// reference in one dialog.
		/// </summary>
		public class ObjectIDEditor : UITypeEditor
		{
			public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
			{
				int frameRate = 1;
				PlayList playListByMark = null;
				PlayMark playMark = null;
				int num = -1;
				// The context is used only when the instance's runtime type name equals
				// PlayMark's, so subclasses do not match. Otherwise the dialog opens with rate 1,
				// no playlist and reference -1, and no RefToPI is written back.
				if (context.Instance != null && context.Instance.GetType().ToString() == typeof(PlayMark).ToString())
				{
					playMark = (PlayMark)context.Instance;
					frameRate = playMark.GetFrameRate();
					playListByMark = playMark.Project.PlayLists.GetPlayListByMark(playMark);
					num = playMark.RefToPI;
				}
				TimeEditForm timeEditForm = new TimeEditForm();
				// On OK, the dialog's time string becomes the returned value and RefToPI takes the
				// dialog's choice. On cancel the incoming value is returned unchanged, because the
				// base EditValue simply passes value through.
				if (timeEditForm.ShowDialog((string)value, frameRate, num, playListByMark, true) == DialogResult.OK)
				{
					value = timeEditForm.Time;
					if (playMark != null)
					{
						playMark.RefToPI = timeEditForm.GetRefToPI();
					}
				}
				return base.EditValue(context, provider, value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
			{
				// Modal style makes the grid show an ellipsis button. A null context falls back to
				// the base style.
				if (context != null)
				{
					return UITypeEditorEditStyle.Modal;
				}
				return base.GetEditStyle(context);
			}
		}

		/// <summary>
		/// Excluded from XML, so after loading it must be reassigned; until then every frame-rate
		/// lookup returns 1.
		/// </summary>
		[XmlIgnore]
		public BBProject Project;

		private int mRefToPI;

		private int mMarkID;

		private TimeMarkType mMarkType;

		private string mName = "";

		/// <summary>
		/// The serialized form of the mark's time. Time is XmlIgnore and is derived from this
		/// field.
		/// </summary>
		public long TimePTS;

		[DisplayName("TimeMark ID")]
		[Category("Properties")]
		[ReadOnly(true)]
		[Description("TimeMark ID is unique value used for TimeMark identification.")]
		[PropertyOrder(10)]
		public int MarkID
		{
			get
			{
				return this.mMarkID;
			}
			set
			{
				this.mMarkID = value;
			}
		}

		[Description("1 - Entry-mark\n2 - Link point, when the BD Player encounters a Link point in the process of a User Operation such as Chapter Skip, the BD Player simply ignores the mark.")]
		[DisplayName("TimeMark Type")]
		[Category("Properties")]
		[ReadOnly(false)]
		[PropertyOrder(20)]
		[TypeConverter(typeof(EnumTypeConverter))]
		public TimeMarkType MarkType
		{
			get
			{
				return this.mMarkType;
			}
			set
			{
				this.mMarkType = value;
			}
		}

		[DisplayName("Reference to PlayItem ID")]
		[Category("Properties")]
		[Description("This field indicates a PlayItem ID value for a PlayItem on which the Mark is placed.")]
		[ReadOnly(false)]
		[PropertyOrder(30)]
		public int RefToPI
		{
			get
			{
				return this.mRefToPI;
			}
			set
			{
				this.mRefToPI = value;
			}
		}

		[ReadOnly(true)]
		[PropertyOrder(35)]
		[DisplayName("Frame Rate")]
		[Category("Properties")]
		[Description("")]
		public string Framerate
		{
			get
			{
				return Times.FrameRateToStr(this.GetFrameRate()) + "fps";
			}
		}

		[XmlIgnore]
		[Editor(typeof(ObjectIDEditor), typeof(UITypeEditor))]
		[Description("This field contains the time-stamp that indicates the point where the mark is placed. The time-stamp shall point to a time in the interval from the StartTime until the EndTime of the PlayItem reffered to by the field \"Reference to PlayItem ID\".")]
		[DisplayName("Time")]
		[Category("Properties")]
		[ReadOnly(false)]
		[PropertyOrder(40)]
		public string Time
		{
			get
			{
				return Times.PTStoFrameStr(this.TimePTS, this.GetFrameRate());
			}
			set
			{
				// A string that matches the current frame format is converted directly. Any other
				// string reopens the dialog prefilled with it, without PlayItem selection (-1,
				// null, false). Cancelling that dialog leaves TimePTS unchanged.
				if (Times.CheckFrameStringFormat(value, this.GetFrameRate()))
				{
					this.TimePTS = Times.FrameStrToPTS(value, this.GetFrameRate());
					return;
				}
				TimeEditForm timeEditForm = new TimeEditForm();
				if (timeEditForm.ShowDialog(value, this.GetFrameRate(), -1, null, false) == DialogResult.OK)
				{
					this.TimePTS = Times.FrameStrToPTS(timeEditForm.Time, this.GetFrameRate());
				}
			}
		}

		[DisplayName("Chapter name")]
		[Category("Properties")]
		[Description("Name of the current chapter")]
		[ReadOnly(false)]
		[PropertyOrder(50)]
		public string Name
		{
			get
			{
				return this.mName;
			}
			set
			{
				this.mName = value;
			}
		}

		public string FullName
		{
			get
			{
				// A chapter named Intro gives the time text followed by "(Intro)". A null or empty
				// name gives the time text alone.
				string text = this.Time;
				if (this.mName != null && this.mName != "")
				{
					text = text + "(" + this.mName + ")";
				}
				return text;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetFrameRate()
		{
			if (this.Project == null)
			{
				return 1;
			}
			if (this.Project.PlayLists == null)
			{
				return 1;
			}
			// The owning PlayItem's rate decides how TimePTS is shown and parsed, so the same
			// TimePTS can render differently if the mark moves to another item.
			PlayItem playItemByMark = this.Project.PlayLists.GetPlayItemByMark(this);
			if (playItemByMark != null)
			{
				return playItemByMark.GetFrameRate();
			}
			return 1;
		}

		public override string ToString()
		{
			return "";
		}

		public PlayMark Clone()
		{
			// Project is shared, not copied. Initializers run in the order written, so TimePTS is
			// assigned after the Time setter and the copy ends with the source's exact TimePTS,
			// whatever Time parsed.
			return new PlayMark
			{
				ID = this.ID,
				MarkID = this.MarkID,
				MarkType = this.MarkType,
				Project = this.Project,
				RefToPI = this.RefToPI,
				Time = this.Time,
				TimePTS = this.TimePTS,
				Type = this.Type,
				Name = this.Name
			};
		}

		public BDEditor.Project040.PlayMark2 Clone2()
		{
			// Carries only the IDs, type, RefToPI and TimePTS; Name and Project are not
			// transferred.
			return new BDEditor.Project040.PlayMark2
			{
				ID = this.ID,
				MarkID = this.MarkID,
				MarkType = this.MarkType,
				RefToPI = this.RefToPI,
				TimePTS = this.TimePTS,
				Type = this.Type
			};
		}
	}
}
