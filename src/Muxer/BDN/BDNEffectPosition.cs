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
	public class BDNEffectPosition
	{
		private bool isRelativeField;

		private bool isDeltaField;

		private int xField;

		private int yField;

		public BDNEffectPosition()
		{
			isRelativeField = false;
			isDeltaField = false;
		}

		[XmlAttribute]
		[DefaultValue(false)]
		public bool IsRelative
		{
			get => isRelativeField;
			set => isRelativeField = value;
		}

		[XmlAttribute]
		[DefaultValue(false)]
		public bool IsDelta
		{
			get => isDeltaField;
			set => isDeltaField = value;
		}

		[XmlAttribute]
		public int X
		{
			get => xField;
			set => xField = value;
		}

		[XmlAttribute]
		public int Y
		{
			get => yField;
			set => yField = value;
		}
	}
}
