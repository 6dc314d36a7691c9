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
	public class BDNEventInlineEffectColorFactor
	{
		private BDNEventInlineEffectColorFactorColorMode colorModeField;

		private double y_RField;

		private double cb_GField;

		private double cr_BField;

		private double t_AField;

		public BDNEventInlineEffectColorFactor()
		{
			colorModeField = BDNEventInlineEffectColorFactorColorMode.RGB;
		}

		[XmlAttribute]
		[DefaultValue(BDNEventInlineEffectColorFactorColorMode.RGB)]
		public BDNEventInlineEffectColorFactorColorMode ColorMode
		{
			get => colorModeField;
			set => colorModeField = value;
		}

		[XmlAttribute]
		public double Y_R
		{
			get => y_RField;
			set => y_RField = value;
		}

		[XmlAttribute]
		public double Cb_G
		{
			get => cb_GField;
			set => cb_GField = value;
		}

		[XmlAttribute]
		public double Cr_B
		{
			get => cr_BField;
			set => cr_BField = value;
		}

		[XmlAttribute]
		public double T_A
		{
			get => t_AField;
			set => t_AField = value;
		}
	}
}
