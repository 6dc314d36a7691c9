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
	public class BDNEventEffect
	{
		private string effectIDField;

		public BDNEventEffect()
		{
		}

		[XmlAttribute]
		public string EffectID
		{
			get => effectIDField;
			set => effectIDField = value;
		}
	}
}
