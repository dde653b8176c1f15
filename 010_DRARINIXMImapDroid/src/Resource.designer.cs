#pragma warning disable 1591

namespace DRARINIX.MImap.Droid {
	
	
	/// <summary>
	///  Wrapper class for Xamarin.Android.Build.Tasks.ResourceDesignerWriter.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.0.0.73")]
	public class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		public Resource() {
		}
		
		public class Attribute {
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public class Boolean {
			
			// aapt resource value: 0x7f010000
			public static int FP = 2130771968;
			
			// aapt resource value: 0x7f010001
			public static int network_api_lv21 = 2130771969;
			
			// aapt resource value: 0x7f010002
			public static int use_sdk_or_wifi_only = 2130771970;
			
			static Boolean() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Boolean() {
			}
		}
		
		public class Color {
			
			// aapt resource value: 0x7f020001
			public static int white = 2130837505;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public class Drawable {
			
			// aapt resource value: 0x7f030001
			public static int bg_white = 2130903041;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public class Id {
			
			// aapt resource value: 0x7f040000
			public static int FinishButton = 2130968576;
			
			// aapt resource value: 0x7f040002
			public static int progressBar2 = 2130968578;
			
			// aapt resource value: 0x7f040003
			public static int provll = 2130968579;
			
			// aapt resource value: 0x7f040001
			public static int Web_contents = 2130968577;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Layout {
			
			// aapt resource value: 0x7f050000
			public static int main = 2131034112;
			
			// aapt resource value: 0x7f050001
			public static int not_insert_uim = 2131034113;
			
			// aapt resource value: 0x7f050002
			public static int uim_state_error = 2131034114;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class Raw {
			
			// aapt resource value: 0x7f060000
			public static int airplaneexception = 2131099648;
			
			// aapt resource value: 0x7f060001
			public static int connectexception = 2131099649;
			
			// aapt resource value: 0x7f060002
			public static int datasaverexception = 2131099650;
			
			// aapt resource value: 0x7f060003
			public static int during_provi = 2131099651;
			
			// aapt resource value: 0x7f060004
			public static int exception = 2131099652;
			
			// aapt resource value: 0x7f060005
			public static int ez_unjoined_exception = 2131099653;
			
			// aapt resource value: 0x7f060006
			public static int httpexception = 2131099654;
			
			// aapt resource value: 0x7f060007
			public static int moinfo = 2131099655;
			
			// aapt resource value: 0x7f060008
			public static int multiplestartexception = 2131099656;
			
			// aapt resource value: 0x7f060009
			public static int notuimexception = 2131099657;
			
			// aapt resource value: 0x7f06000a
			public static int othersetting = 2131099658;
			
			// aapt resource value: 0x7f06000b
			public static int outofconnection = 2131099659;
			
			// aapt resource value: 0x7f06000c
			public static int p0moope = 2131099660;
			
			// aapt resource value: 0x7f06000d
			public static int pleasewaiting = 2131099661;
			
			// aapt resource value: 0x7f06000e
			public static int roamingexception = 2131099662;
			
			// aapt resource value: 0x7f06000f
			public static int server_exception = 2131099663;
			
			// aapt resource value: 0x7f060010
			public static int start_provi = 2131099664;
			
			// aapt resource value: 0x7f060011
			public static int station_congestion = 2131099665;
			
			// aapt resource value: 0x7f060012
			public static int station_plan_stop = 2131099666;
			
			// aapt resource value: 0x7f060013
			public static int tmpl_synchdr = 2131099667;
			
			// aapt resource value: 0x7f060014
			public static int wifienabledexception = 2131099668;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public class String {
			
			// aapt resource value: 0x7f070006
			public static int library_name = 2131165190;
			
			// aapt resource value: 0x7f070000
			public static int Res_ID_MailProvi_Label = 2131165184;
			
			// aapt resource value: 0x7f070001
			public static int Res_ID_MailProvi_Loading = 2131165185;
			
			// aapt resource value: 0x7f070002
			public static int Res_ID_MailProvi_Name = 2131165186;
			
			// aapt resource value: 0x7f070003
			public static int Res_ID_MailProvi_NoInsert_Uim_Body = 2131165187;
			
			// aapt resource value: 0x7f070004
			public static int Res_ID_MailProvi_Uim_Error_Button = 2131165188;
			
			// aapt resource value: 0x7f070005
			public static int Res_ID_MailProvi_Uim_State_Error_Body = 2131165189;
			
			// aapt resource value: 0x7f070007
			public static int user_agent = 2131165191;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public class Style {
			
			// aapt resource value: 0x7f080000
			public static int app_theme = 2131230720;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
