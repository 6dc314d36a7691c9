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
	public class BDNEventInlineEffect
	{
		private object itemField;

		private BDNEventInlineEffectType typeField;

		private string offsetStartTCField;

		private string offsetEndTCField;

		private string durationField;

		private BDNEventInlineEffectAnchor anchorField;

		private bool anchorFieldSpecified;

		private bool inclusiveField;

		private int stepsField;

		public BDNEventInlineEffect()
		{
			inclusiveField = true;
			stepsField = -1;
		}

		[XmlElement("Crop", typeof(BDNEffectCrop))]
		[XmlElement("Position", typeof(BDNEffectPosition))]
		[XmlElement("Fade", typeof(BDNEffectFade))]
		[XmlElement("Color", typeof(BDNEventInlineEffectColor))]
		public object Item
		{
			get => itemField;
			set => itemField = value;
		}

		[XmlAttribute]
		public BDNEventInlineEffectType Type
		{
			get => typeField;
			set => typeField = value;
		}

		[XmlAttribute]
		public string OffsetStartTC
		{
			get => offsetStartTCField;
			set => offsetStartTCField = value;
		}

		[XmlAttribute]
		public string OffsetEndTC
		{
			get => offsetEndTCField;
			set => offsetEndTCField = value;
		}

		[XmlAttribute]
		public string Duration
		{
			get => durationField;
			set => durationField = value;
		}

		[XmlAttribute]
		public BDNEventInlineEffectAnchor Anchor
		{
			get => anchorField;
			set => anchorField = value;
		}

		[XmlIgnore]
		public bool AnchorSpecified
		{
			get => anchorFieldSpecified;
			set => anchorFieldSpecified = value;
		}

		[XmlAttribute]
		[DefaultValue(true)]
		public bool Inclusive
		{
			get => inclusiveField;
			set => inclusiveField = value;
		}

		[XmlAttribute]
		[DefaultValue(-1)]
		public int Steps
		{
			get => stepsField;
			set => stepsField = value;
		}
	}
}
