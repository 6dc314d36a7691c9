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
	public class BDNEventInlineEffectColor
	{
		private object itemField;

		private bool isRelativeField;

		public BDNEventInlineEffectColor()
		{
			isRelativeField = false;
		}

		[XmlElement("Factor", typeof(BDNEventInlineEffectColorFactor))]
		[XmlElement("Palette", typeof(BDNEventInlineEffectColorPalette))]
		public object Item
		{
			get => itemField;
			set => itemField = value;
		}

		[XmlAttribute]
		[DefaultValue(false)]
		public bool IsRelative
		{
			get => isRelativeField;
			set => isRelativeField = value;
		}
	}
}
