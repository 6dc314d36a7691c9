/*
 * Project items that tie an elementary stream file to its MES description and block index. Setting
 * file_name looks up the MES name and passes it to mes_file_name. That setter checks the MES
 * version and type against the subclass's Is* overrides, then opens the MOM file beside it and
 * resets the block range to cover every block. start_block and end_block clamp to the index and
 * adjust each other so that start never exceeds end. PlayList holds an array of PlayItem.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Muxer.TransportStream;

namespace Muxer.Project
{
	[TypeConverter(typeof(ObjectEditorAttributes.PropertySorter))]
	public class ClipItem : ObjectEditorAttributes.FilterablePropertyBase
	{
		/// <summary>
		/// Block index of the current MES file. It stays null until a non-empty mes_file_name is
		/// accepted, and until then the block setters do not clamp.
		/// </summary>
		MomItemsArray _mia = null;
		string _file_name;
		string _mes_name;
		long _offset_ms;

		int _PID;
		uint _start_block;
		uint _end_block;

		virtual protected bool IsVideo() { return false; }
		virtual protected bool IsAudio() { return false; }
		virtual protected bool IsPresentationGraphics() { return false; }
		virtual protected bool IsInteractiveGraphics() { return false; }
		virtual protected bool IsPrimary() { return true; }

		[Editor(typeof(ObjectEditorAttributes.MSFileEditor), typeof(UITypeEditor))]
		[ObjectEditorAttributes.PropertyOrder(5)]
		public string file_name
		{
			get { return _file_name; }
			set
			{
				// A failed lookup or a rejected MES file is swallowed here. file_name is still
				// stored while mes_file_name keeps its previous value.
				try
				{
					mes_file_name = MESManager.MESManager.GetMESFileName(value);
				}
				catch
				{
				}
				_file_name = value;
			}
		}

		[Editor(typeof(ObjectEditorAttributes.MesFileEditor), typeof(UITypeEditor))]
		[XmlIgnore]
		[ObjectEditorAttributes.PropertyOrder(10)]
		public string mes_file_name
		{
			get { return _mes_name; }
			set
			{
				if (value != "")
				{
					MesReader mes = new MesReader(value);

					// Only versions 100, 200 and 300 pass, and any other version throws before any
					// state changes.
					if(mes.GetInt("version") != 100 && mes.GetInt("version") != 200 && mes.GetInt("version") != 300)
						throw new Exception("Unsupported MES version");

					byte type = mes.GetByte("type");
					// Each subclass turns on one Is* check. Base ClipItem turns on none, so it
					// accepts any type, but its default IsPrimary still requires the primary flag
					// on raw video or audio.
					if (IsVideo() && type != (byte)MesTypesEnum.RAW_VIDE)
						throw new Exception("File <-> item conflict");
					if (IsAudio() && type != (byte)MesTypesEnum.RAW_AUDI)
						throw new Exception("File <-> item conflict");

					if(type == (byte)MesTypesEnum.RAW_VIDE ||type == (byte)MesTypesEnum.RAW_AUDI)
					{
						bool primary = mes.GetBool(MesPropertyEnum.primary);
						bool secondary = mes.GetBool(MesPropertyEnum.secondary);

						// A stream not marked for the item's use is refused, and the item keeps
						// the stream it had.
						if(IsPrimary() && (!primary))
							throw new Exception("File <-> item conflict");

						if(!IsPrimary() && (!secondary))
							throw new Exception("File <-> item conflict");
					}
					// Presentation and interactive graphics items both require the RAW_PGS type.
					if (IsPresentationGraphics() && type != (byte)MesTypesEnum.RAW_PGS)
						throw new Exception("File <-> item conflict");
					if (IsInteractiveGraphics() && type != (byte)MesTypesEnum.RAW_PGS)
						throw new Exception("File <-> item conflict");
					

					// The block index is the MOM beside the MES file, the one MediaStream reads.
					_mia = new MomItemsArray(System.IO.Path.ChangeExtension(value, ".MOM"));

					// When BlocksCount is 0, the setters would clamp to BlocksCount - 1, which is
					// no valid index. The else branch therefore writes the backing fields directly
					// to give the range 0..0.
					start_block = 0;
					if (_mia.BlocksCount != 0)
                    {
						// For example, an index with 10 blocks gives the range 0..9.
						end_block = (uint)(_mia.BlocksCount - 1);
					}
					else
                    {
						_start_block = 0;
						_end_block = 0;
                    }
					_mia.Close();
				}
				else
				{
					start_block = 0;
					end_block = 0;
				}
				// The name is stored last, so a file rejected by the checks above leaves the
				// previous name in place.
				_mes_name = value;
			}
		}

		[ObjectEditorAttributes.PropertyOrder(20)]
		public long offset_ms
		{
			get { return _offset_ms; }
			set { _offset_ms = value; }
		}

		[ObjectEditorAttributes.PropertyOrder(30)]
		public int PID
		{
			get { return _PID; }
			set { _PID = value; }
		}

		[ObjectEditorAttributes.PropertyOrder(40)]
		public uint start_block
		{
			get { return _start_block; }
			set
			{
				// Out-of-range values clamp to the last block; with 10 blocks, 15 becomes 9. If
				// end is below the new start, end is raised to match.
				if (_mia != null && value >= _mia.BlocksCount)
				{
					value = (uint)(_mia.BlocksCount - 1);
				}
				if (end_block < value)
				{
					end_block = value;
				}
				_start_block = value;
			}
		}

		[ObjectEditorAttributes.PropertyOrder(50)]
		public uint end_block
		{
			get { return _end_block; }
			set
			{
				// If the new end is below start, start is lowered to it. For example, with start
				// 5, setting end to 3 gives start 3; the nested start setter then finds end ≥ 3
				// and stops.
				if (_mia != null && (long)value >= _mia.BlocksCount)
				{
					value = (uint)(_mia.BlocksCount - 1);
				}
				if (start_block > value)
				{
					start_block = value;
				}
				_end_block = value;
			}
		}

		/// <summary>
		/// This needs a MES file loaded through mes_file_name, because _mia is assigned only there.
		/// </summary>
		public int GetDeltaPTS()
		{
			return _mia.GetDeltaPTS();
		}

		public long GetDurationPTS()
		{
			return _mia.DurationInPTS;
		}

		/// <summary>
		/// Returns true only when an index is loaded, the duration differs and the index accepts
		/// it; end_block then moves to the new last block. An equal duration returns false.
		/// </summary>
		public bool SetDuration(long durationPTS)
		{
			if (_mia != null)
			{
				if (durationPTS != _mia.DurationInPTS)
				{
					if(_mia.SetDuration(durationPTS))
					{
						end_block = (uint)(_mia.BlocksCount - 1);
						return true;;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Both names start empty and _mia stays null, so the block values are stored unclamped
		/// until a MES file is set.
		/// </summary>
		public ClipItem()
			: base()
		{
			_file_name = "";
			_mes_name = "";
		}
	}

	[TypeConverter(typeof(ObjectEditorAttributes.PropertySorter))]
	public class VideoClipItem : ClipItem
	{
		override protected bool IsVideo() { return true; }
	}
	
	[TypeConverter(typeof(ObjectEditorAttributes.PropertySorter))]
	public class SecondaryVideoClipItem : VideoClipItem
	{
		/// <summary>
		/// With IsPrimary false, the MES file must carry the secondary flag instead of the primary
		/// one.
		/// </summary>
		override protected bool IsPrimary() { return false; }
	}

	[TypeConverter(typeof(ObjectEditorAttributes.PropertySorter))]
	public class AudioClipItem : ClipItem
	{
		string _language;
		public AudioClipItem()
			: base()
		{
			_language = "eng";
		}
		
		override protected bool IsAudio() { return true; }

		[ObjectEditorAttributes.PropertyOrder(50)]
		public string language
		{
			get { return _language; }
			set
			{
				// The value must be exactly three characters long, such as the default "eng". A
				// null value throws when Length is read.
				if (value.Length != 3)
				{
					throw new Exception("Language has 3 letters!");
				}
				_language = value;
			}
		}
	}
	
	[TypeConverter(typeof(ObjectEditorAttributes.PropertySorter))]
	public class SecondaryAudioClipItem : AudioClipItem
	{
		override protected bool IsPrimary() { return false; }
	}

	[TypeConverter(typeof(ObjectEditorAttributes.PropertySorter))]
	public class PresentationGraphicsClipItem : ClipItem
	{
		string _language;
		public PresentationGraphicsClipItem()
			: base()
		{
			_language = "eng";
		}
		override protected bool IsPresentationGraphics() { return true; }

		[ObjectEditorAttributes.PropertyOrder(50)]
		public string language
		{
			get { return _language; }
			set
			{
				if (value.Length != 3)
				{
					throw new Exception("Language has 3 letters!");
				}
				_language = value;
			}
		}
	}

	[TypeConverter(typeof(ObjectEditorAttributes.PropertySorter))]
	public class InteractiveGraphicsClipItem : ClipItem
	{
		string _language;
		public InteractiveGraphicsClipItem()
			: base()
		{
			_language = "eng";
		}
		
		override protected bool IsInteractiveGraphics() { return true; }

		[ObjectEditorAttributes.PropertyOrder(50)]
		public string language
		{
			get { return _language; }
			set
			{
				if (value.Length != 3)
				{
					throw new Exception("Language has 3 letters!");
				}
				_language = value;
			}
		}
	}

	[TypeConverter(typeof(ObjectEditorAttributes.PropertySorter))]
	public class PlayList : ObjectEditorAttributes.FilterablePropertyBase
	{
		PlayItem[] _items;

		[TypeConverter(typeof(ObjectEditorAttributes.ArrayTypeConverter))]
		[ObjectEditorAttributes.PropertyOrder(10)]
		public PlayItem[] Items
		{
			get { return _items; }
			set { _items = value; }
		}

		public PlayList()
			: base()
		{
			// Starts as an empty array, not null, so Items can be read at once.
			_items = new PlayItem[] { };
		}
	}

	[TypeConverter(typeof(ObjectEditorAttributes.PropertySorter))]
	public class PlayItem : ObjectEditorAttributes.FilterablePropertyBase
	{
		public PlayItem()
			: base()
		{
		}
	}
}
