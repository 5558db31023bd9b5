#pragma warning disable 1591

namespace MyPower.Droid {
	
	// The ids of the resources in Resources/ (drawable, layout, string; aapt's numbering).
	public partial class Resource {
		
		public partial class Drawable {
			
			public const int iconV2 = 2131230720;
			
			private Drawable() {
			}
		}
		
		public partial class Layout {
			
			public const int Tabbar = 2131492864;
			
			public const int toolbar = 2131492865;
			
			private Layout() {
			}
		}
		
		public partial class String {
			
			public const int notification_setting = 2131689472;
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
