/*
 * Builds one application descriptor in a bit writer, in a fixed field order: tag, a reserved
 * length, profile count and profiles, priority/binding/visibility, name entries, icon locator,
 * icon flags, base directory, classpath extension, initial class name, then parameters. Two
 * lengths are reserved by name before their contents are written and filled in by a matching
 * WriteSize afterwards. Each variable-length segment is padded with a zero byte to an even byte
 * count.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.BDJO
{
	[TypeConverter(typeof(PropertySorter))]
	public class ApplicationDescriptor : FilterablePropertyBase, IMuxer
	{
		private byte _descriptorTag;

		private ApplicationProfile[] _applicationProfiles;

		private byte _applicationPriority;

		/// <summary>
		/// Mux gives this value a 2-bit field, so only 0 to 3 fit; visibility has the same width.
		/// </summary>
		private byte _applicationBinding;

		private byte _visibility;

		private ApplicationNameBytes[] _applicationNameBytes;

		private string _applicationIconLocator;

		private ushort _applicationIconFlags;

		private string _baseDirectory;

		private string _classpathExtension;

		private string _initialClassName;

		/// <summary>
		/// Despite the name, each entry is a string; Mux encodes it as UTF-8 and writes its byte
		/// count before it.
		/// </summary>
		private string[] _parameterBytes;

		[PropertyOrder(10)]
		public byte descriptor_tag
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _descriptorTag;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_descriptorTag = value;
			}
		}

		[PropertyOrder(20)]
		public ApplicationProfile[] Application_profiles
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _applicationProfiles;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_applicationProfiles = value;
			}
		}

		[PropertyOrder(30)]
		public byte application_priority
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _applicationPriority;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_applicationPriority = value;
			}
		}

		[PropertyOrder(40)]
		public byte application_binding
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _applicationBinding;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_applicationBinding = value;
			}
		}

		[PropertyOrder(50)]
		public byte visibility
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _visibility;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_visibility = value;
			}
		}

		[PropertyOrder(60)]
		public ApplicationNameBytes[] Application_name_bytes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _applicationNameBytes;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_applicationNameBytes = value;
			}
		}

		[PropertyOrder(70)]
		public string application_icon_locator
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _applicationIconLocator;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_applicationIconLocator = value;
			}
		}

		[PropertyOrder(80)]
		public ushort application_icon_flags
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _applicationIconFlags;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_applicationIconFlags = value;
			}
		}

		[PropertyOrder(90)]
		public string base_directory
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _baseDirectory;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_baseDirectory = value;
			}
		}

		[PropertyOrder(100)]
		public string classpath_extension
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _classpathExtension;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_classpathExtension = value;
			}
		}

		[PropertyOrder(110)]
		public string initial_class_name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _initialClassName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_initialClassName = value;
			}
		}

		[PropertyOrder(120)]
		public string[] parameter_bytes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _parameterBytes;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_parameterBytes = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Mux(MyBitWriter bw)
		{
			// Start position for the first even-length check, which therefore spans everything
			// from the tag through the name entries.
			int length = bw.Length;
			bw.SetBits(descriptor_tag, 8);
			bw.SetBits(0L, 8);
			bw.ReserveSize("application_descriptor_byte_n", 4);
			bw.SetBits(0L, 32);
			// The profile count gets 4 bits followed by 12 zero bits, so count and padding fill 16
			// bits before the profiles themselves.
			bw.SetBits(Application_profiles.Length, 4);
			bw.SetBits(0L, 12);
			ApplicationProfile[] application_profiles = Application_profiles;
			foreach (ApplicationProfile applicationProfile in application_profiles)
			{
				applicationProfile.Mux(bw);
			}
			bw.SetBits(application_priority, 8);
			bw.SetBits(application_binding, 2);
			bw.SetBits(visibility, 2);
			bw.SetBits(0L, 4);
			// The name-entry length is reserved here and filled in at the WriteSize below, once
			// every entry is written.
			bw.ReserveSize("application_name_byte_n", 2);
			ApplicationNameBytes[] application_name_bytes = Application_name_bytes;
			foreach (ApplicationNameBytes applicationNameBytes in application_name_bytes)
			{
				applicationNameBytes.Mux(bw);
			}
			bw.WriteSize("application_name_byte_n");
			// Adds one zero byte when the bytes written since the start are odd, so the next field
			// begins at an even offset.
			if ((bw.Length - length) % 2 != 0)
			{
				bw.SetBits(0L, 8);
			}
			// Each string segment restarts the count and is padded on its own: for locator "ab", 1
			// length byte plus 2 characters is 3, so one zero byte follows to make 4.
			length = bw.Length;
			bw.SetBits(application_icon_locator.Length, 8);
			bw.WriteASCIIString(application_icon_locator);
			if ((bw.Length - length) % 2 != 0)
			{
				bw.SetBits(0L, 8);
			}
			// This segment also counts the 2-byte icon flags, so base directory "x" gives 2 + 1 +
			// 1 = 4 bytes and needs no padding.
			length = bw.Length;
			bw.SetBits(application_icon_flags, 16);
			bw.SetBits(base_directory.Length, 8);
			bw.WriteASCIIString(base_directory);
			if ((bw.Length - length) % 2 != 0)
			{
				bw.SetBits(0L, 8);
			}
			length = bw.Length;
			bw.SetBits(classpath_extension.Length, 8);
			bw.WriteASCIIString(classpath_extension);
			if ((bw.Length - length) % 2 != 0)
			{
				bw.SetBits(0L, 8);
			}
			length = bw.Length;
			bw.SetBits(initial_class_name.Length, 8);
			bw.WriteASCIIString(initial_class_name);
			if ((bw.Length - length) % 2 != 0)
			{
				bw.SetBits(0L, 8);
			}
			length = bw.Length;
			// The total starts at the number of parameters (one length byte each) and adds each
			// parameter's UTF-8 byte count: for ["ab", "c"] that is 2 + 3 = 5.
			int length2 = parameter_bytes.Length;
			for (int j = 0; j < parameter_bytes.Length; j++)
			{
				length2 += System.Text.Encoding.UTF8.GetByteCount(parameter_bytes[j]);
			}
			bw.SetBits(length2, 8);
			string[] array = parameter_bytes;
			foreach (string text in array)
			{
				// Each parameter's own length is its UTF-8 byte count, as in the total above.
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
				bw.SetBits(bytes.Length, 8);
				bw.AddBuffer(bytes);
			}
			// For that example, 1 total byte plus 5 is 6, which is even, so no pad byte is added.
			if ((bw.Length - length) % 2 != 0)
			{
				bw.SetBits(0L, 8);
			}
			// Fills in the descriptor length reserved near the start; it runs last so that every
			// field and pad byte has already been written.
			bw.WriteSize("application_descriptor_byte_n");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ApplicationDescriptor()
		{
			// Every collection and string starts empty rather than null because Mux reads .Length
			// on each of them; a fresh descriptor writes zero counts and empty strings.
			Application_profiles = new ApplicationProfile[0];
			Application_name_bytes = new ApplicationNameBytes[0];
			application_icon_locator = "";
			base_directory = "";
			classpath_extension = "";
			initial_class_name = "";
			parameter_bytes = new string[0];
		}
	}
}
