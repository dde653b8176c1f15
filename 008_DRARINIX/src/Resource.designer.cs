#pragma warning disable 1591

namespace DRARINIX.Common.Droid {
	
	/// <summary>
	///  The resource ids of this part, as Xamarin.Android generates them (Resource.designer.cs); ids
	///  follow on from BelriVo.Core.Droid's so that none is given twice, and a name both parts use has one id.
	/// </summary>
	public partial class Resource {
		
		public partial class Color {
			
			// aapt resource value: 0x7f060000
			public const int colorWindowBackground = 2131099648;
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020008
			public const int drarinix_ic_mail_receive_error = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int drarinix_ic_mail_send_error = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int drarinix_ic_stat_newmail = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int drarinix_ic_stat_up_downloading = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int drarinix_ic_stat_update = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int drarinix_ic_status_caution = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int ena_2 = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int release_note_img_1 = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int release_note_img_2 = 2130837520;
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f030004
			public const int action_button_icon = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int action_button_label = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int close_button = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int overflow_list_item_text = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int releaseNoteHeaderTitle = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int releaseNoteImage2 = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int releaseNoteMessage2 = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int toolbar_inner_layout = 2130903051;
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f040003
			public const int drarinix_tabbar = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int drarinix_toolbar = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int overflow_list_item = 2130968581;
			
			// aapt resource value: 0x7f040006
			public const int release_note_dialog1 = 2130968582;
			
			// aapt resource value: 0x7f040007
			public const int release_note_dialog2 = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int toolbar_action_button = 2130968584;
			
			// aapt resource value: 0x7f040009
			public const int toolbar_inner_layout = 2130968585;
		}
		
		public partial class Raw {
			
			// aapt resource value: 0x7f070000
			public const int glass = 2131165184;
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f05000b
			public const int ApplicationName = 2131034123;
			
			// aapt resource value: 0x7f05000c
			public const int data_migration_confirm_cancel = 2131034124;
			
			// aapt resource value: 0x7f05000d
			public const int drarinix_ignoring_battery_optimization_from_outside_alert_message = 2131034125;
			
			// aapt resource value: 0x7f05000e
			public const int drarinix_ignoring_battery_optimization_from_outside_alert_title = 2131034126;
			
			// aapt resource value: 0x7f05000f
			public const int notification_group_folder_name = 2131034127;
		}
	}
}
