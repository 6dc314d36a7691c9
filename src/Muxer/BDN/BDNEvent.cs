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
	public class BDNEvent
	{
		private object[] itemsField;

		private object[] items1Field;

		private string inTCField;

		private string outTCField;

		private bool forcedField;

		public BDNEvent()
		{
			forcedField = false;
		}

		[XmlElement("Graphic", typeof(BDNEventGraphic))]
		[XmlElement("Text", typeof(BDNEventText))]
		public object[] Items
		{
			get => itemsField;
			set => itemsField = value;
		}

		[XmlElement("Effect", typeof(BDNEventEffect))]
		[XmlElement("InlineEffect", typeof(BDNEventInlineEffect))]
		public object[] Items1
		{
			get => items1Field;
			set => items1Field = value;
		}

		[XmlAttribute]
		public string InTC
		{
			get => inTCField;
			set => inTCField = value;
		}

		[XmlAttribute]
		public string OutTC
		{
			get => outTCField;
			set => outTCField = value;
		}

		[XmlAttribute]
		[DefaultValue("false")]
		public string Forced
		{
			get => forcedField ? "true" : "false";
			set => forcedField = value.ToLower() == "true";
		}
	}
}
