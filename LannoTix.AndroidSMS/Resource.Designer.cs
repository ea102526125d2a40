namespace LannoTix.AndroidSMS {
	
	
	public partial class Resource {
		
		public partial class Styleable {
			
			private Styleable() {
			}
		}
		
		public class Xml {
			
			// aapt resource value: 0x7f0f0000
			public const int image_share_filepaths = 2131951616;
			
			// aapt resource value: 0x7f0f0001
			public const int network_security_config = 2131951617;
			
			// aapt resource value: 0x7f0f0002
			public const int xamarin_essentials_fileprovider_file_paths = 2131951618;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
