using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Muxer.BDN
{
	[GeneratedCode("xsd", "2.0.50727.42")]
	[Serializable]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true)]
	public class BDNEventGraphic
	{
		private BDNEventGraphicType typeField;

		private bool autoCropField;

		private bool autoSizeField;

		private int xField;

		private int yField;

		private int heightField;

		private bool heightFieldSpecified;

		private int widthField;

		private bool widthFieldSpecified;

		private string paletteIDField;

		private string referenceTextField;

		private string valueField;

		public BDNEventGraphic()
		{
			typeField = BDNEventGraphicType.PNG;
			autoCropField = true;
			autoSizeField = false;
			xField = 0;
			yField = 0;
		}

		[XmlAttribute]
		[DefaultValue(BDNEventGraphicType.PNG)]
		public BDNEventGraphicType Type
		{
			get => typeField;
			set => typeField = value;
		}

		[XmlAttribute]
		[DefaultValue(true)]
		public bool AutoCrop
		{
			get => autoCropField;
			set => autoCropField = value;
		}

		[XmlAttribute]
		[DefaultValue(false)]
		public bool AutoSize
		{
			get => autoSizeField;
			set => autoSizeField = value;
		}

		[XmlAttribute]
		[DefaultValue(0)]
		public int X
		{
			get => xField;
			set => xField = value;
		}

		[XmlAttribute]
		[DefaultValue(0)]
		public int Y
		{
			get => yField;
			set => yField = value;
		}

		[XmlAttribute]
		public int Height
		{
			get => heightField;
			set => heightField = value;
		}

		[XmlIgnore]
		public bool HeightSpecified
		{
			get => heightFieldSpecified;
			set => heightFieldSpecified = value;
		}

		[XmlAttribute]
		public int Width
		{
			get => widthField;
			set => widthField = value;
		}

		[XmlIgnore]
		public bool WidthSpecified
		{
			get => widthFieldSpecified;
			set => widthFieldSpecified = value;
		}

		[XmlAttribute]
		public string PaletteID
		{
			get => paletteIDField;
			set => paletteIDField = value;
		}

		[XmlAttribute]
		public string ReferenceText
		{
			get => referenceTextField;
			set => referenceTextField = value;
		}

		[XmlText]
		public string Value
		{
			get => valueField;
			set => valueField = value;
		}
	}
}
