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
	public class BDNEventText
	{
		private int regionStyleIDField;

		private string referenceTextField;

		private string valueField;

		public BDNEventText()
		{
		}

		[XmlAttribute]
		public int RegionStyleID
		{
			get => regionStyleIDField;
			set => regionStyleIDField = value;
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
