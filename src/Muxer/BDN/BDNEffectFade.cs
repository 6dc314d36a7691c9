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
	public class BDNEffectFade
	{
		private BDNEffectFadeFadeType fadeTypeField;

		[XmlAttribute]
		public BDNEffectFadeFadeType FadeType
		{
			get => fadeTypeField;
			set => fadeTypeField = value;
		}
	}
}
