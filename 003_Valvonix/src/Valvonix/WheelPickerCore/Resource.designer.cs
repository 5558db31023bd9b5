#pragma warning disable 1591

namespace Valvonix.WheelPickerCore {
	
	
	/// <summary>Fake Resource class which stores the IDs of strings and arrays in your assets.</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		/// <summary>Array data resources.</summary>
		public partial class Array {
			
			// aapt resource value: 0x7f020000
			public static int days = 2130771968;
			
			// aapt resource value: 0x7f020001
			public static int months = 2130771969;
			
			// aapt resource value: 0x7f020002
			public static int wheelDefaultItems = 2130771970;
			
			// aapt resource value: 0x7f020003
			public static int wheelDefaultItems2 = 2130771971;
			
			// aapt resource value: 0x7f020004
			public static int years = 2130771972;
			
			static Array() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Array() {
			}
		}

		/// <summary>Attribute data resources.</summary>
		public partial class Attribute {
			
			// aapt resource value: 0x7f010000
			public static int enableTrace = 2130837504;
			
			// aapt resource value: 0x7f010001
			public static int fadingItems = 2130837505;
			
			// aapt resource value: 0x7f010002
			public static int horizontalSpaceBetweenWheels = 2130837506;
			
			// aapt resource value: 0x7f010003
			public static int isCurved = 2130837507;
			
			// aapt resource value: 0x7f010004
			public static int itemAlign = 2130837508;
			
			// aapt resource value: 0x7f010005
			public static int itemAligns = 2130837509;
			
			// aapt resource value: 0x7f010006
			public static int itemHeights = 2130837510;
			
			// aapt resource value: 0x7f010009
			public static int itemsSource = 2130837513;
			
			// aapt resource value: 0x7f010007
			public static int itemTextSize = 2130837511;
			
			// aapt resource value: 0x7f010008
			public static int itemWidths = 2130837512;
			
			// aapt resource value: 0x7f01000a
			public static int selectedItem = 2130837514;
			
			// aapt resource value: 0x7f01000b
			public static int selectedItemTextColor = 2130837515;
			
			// aapt resource value: 0x7f01000c
			public static int selectionLinesColor = 2130837516;
			
			// aapt resource value: 0x7f01000d
			public static int selectionLinesThickness = 2130837517;
			
			// aapt resource value: 0x7f01000e
			public static int showSelectionLines = 2130837518;
			
			// aapt resource value: 0x7f01000f
			public static int verticalSpaceBetweenItems = 2130837519;
			
			// aapt resource value: 0x7f010010
			public static int visibleItemCount = 2130837520;
			
			// aapt resource value: 0x7f010011
			public static int wp_itemTextColor = 2130837521;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f050000
			public static int center = 2130903040;
			
			// aapt resource value: 0x7f050001
			public static int left = 2130903041;
			
			// aapt resource value: 0x7f050002
			public static int right = 2130903042;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Style {
			
			// aapt resource value: 0x7f040000
			public static int WheelPickerStyle = 2130968576;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		/// <summary>Attributes that can be used in a Styleable.</summary>
		public partial class Styleable {
			
			public static int[] WheelPicker = new int[] {
					16842927,
					2130837504,
					2130837505,
					2130837506,
					2130837507,
					2130837508,
					2130837509,
					2130837510,
					2130837511,
					2130837512,
					2130837513,
					2130837514,
					2130837515,
					2130837516,
					2130837517,
					2130837518,
					2130837519,
					2130837520,
					2130837521};
			
			// aapt resource value: 0
			public static int WheelPicker_android_gravity = 0;
			
			// aapt resource value: 1
			public static int WheelPicker_enableTrace = 1;
			
			// aapt resource value: 2
			public static int WheelPicker_fadingItems = 2;
			
			// aapt resource value: 3
			public static int WheelPicker_horizontalSpaceBetweenWheels = 3;
			
			// aapt resource value: 4
			public static int WheelPicker_isCurved = 4;
			
			// aapt resource value: 5
			public static int WheelPicker_itemAlign = 5;
			
			// aapt resource value: 6
			public static int WheelPicker_itemAligns = 6;
			
			// aapt resource value: 7
			public static int WheelPicker_itemHeights = 7;
			
			// aapt resource value: 10
			public static int WheelPicker_itemsSource = 10;
			
			// aapt resource value: 8
			public static int WheelPicker_itemTextSize = 8;
			
			// aapt resource value: 9
			public static int WheelPicker_itemWidths = 9;
			
			// aapt resource value: 11
			public static int WheelPicker_selectedItem = 11;
			
			// aapt resource value: 12
			public static int WheelPicker_selectedItemTextColor = 12;
			
			// aapt resource value: 13
			public static int WheelPicker_selectionLinesColor = 13;
			
			// aapt resource value: 14
			public static int WheelPicker_selectionLinesThickness = 14;
			
			// aapt resource value: 15
			public static int WheelPicker_showSelectionLines = 15;
			
			// aapt resource value: 16
			public static int WheelPicker_verticalSpaceBetweenItems = 16;
			
			// aapt resource value: 17
			public static int WheelPicker_visibleItemCount = 17;
			
			// aapt resource value: 18
			public static int WheelPicker_wp_itemTextColor = 18;
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
