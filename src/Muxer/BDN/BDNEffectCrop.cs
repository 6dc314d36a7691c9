/*
 * Carries one crop setting as plain data for XmlSerializer: two flags and four integers, each read
 * and written as an XML attribute of an anonymous schema type, with no logic beyond storing
 * values.
 */
using System.Xml.Serialization;

namespace Muxer.BDN
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	public class BDNEffectCrop {
		
		private bool isRelativeField;
		
		private bool isRectField;
		
		private int x_LeftField;
		
		private int y_TopField;
		
		private int width_RightField;
		
		private int height_BottomField;
		
		/// <summary>
		/// Sets both flags to false so a new object matches their DefaultValue(false), which
		/// XmlSerializer uses to leave out an attribute equal to its default.
		/// </summary>
		public BDNEffectCrop() {
			this.isRelativeField = false;
			this.isRectField = false;
		}
		
		[global::System.Xml.Serialization.XmlAttributeAttribute()]
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		public bool IsRelative {
			get {
				return this.isRelativeField;
			}
			set {
				this.isRelativeField = value;
			}
		}
		
		[global::System.Xml.Serialization.XmlAttributeAttribute()]
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		public bool IsRect {
			get {
				return this.isRectField;
			}
			set {
				this.isRectField = value;
			}
		}
		
		/// <summary>
		/// Without a DefaultValue, each of the four integers is always written, even when zero.
		/// </summary>
		[global::System.Xml.Serialization.XmlAttributeAttribute()]
		public int X_Left {
			get {
				return this.x_LeftField;
			}
			set {
				this.x_LeftField = value;
			}
		}
		
		[global::System.Xml.Serialization.XmlAttributeAttribute()]
		public int Y_Top {
			get {
				return this.y_TopField;
			}
			set {
				this.y_TopField = value;
			}
		}
		
		[global::System.Xml.Serialization.XmlAttributeAttribute()]
		public int Width_Right {
			get {
				return this.width_RightField;
			}
			set {
				this.width_RightField = value;
			}
		}
		
		[global::System.Xml.Serialization.XmlAttributeAttribute()]
		public int Height_Bottom {
			get {
				return this.height_BottomField;
			}
			set {
				this.height_BottomField = value;
			}
		}
	}
}
