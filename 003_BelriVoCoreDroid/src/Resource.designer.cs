#pragma warning disable 1591

namespace BelriVo.Core.Droid {
	
	/// <summary>
	///  The resource ids of this part, as Xamarin.Android generates them (Resource.designer.cs).
	/// </summary>
	public partial class Resource {
		
		public partial class Attribute {
			
			// aapt resource value: 0x7f010000
			public const int selectableItemBackground = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int selectableItemBackgroundBorderless = 2130771969;
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int ic_action_close = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int ic_mail_receive_error = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int ic_mail_send_error = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int ic_stat_newmail = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int ic_stat_up_downloading = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int ic_stat_update = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int ic_status_caution = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int ripple_corners_rounded_btn_bg = 2130837511;
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f030000
			public const int check_show_next = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int sliding_tabs = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int text_update = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int toolbar = 2130903043;
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f040000
			public const int tabbar = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int toolbar = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int update_dialog_layout = 2130968578;
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f05000b
			public const int ApplicationName = 2131034123;
			
			// aapt resource value: 0x7f050000
			public const int error_case_authenticator_instance_is_null = 2131034112;
			
			// aapt resource value: 0x7f050001
			public const int error_case_invalid_redirect_url_was_found = 2131034113;
			
			// aapt resource value: 0x7f050002
			public const int ignoring_battery_optimization_from_outside_alert_message = 2131034114;
			
			// aapt resource value: 0x7f050003
			public const int ignoring_battery_optimization_from_outside_alert_title = 2131034115;
			
			// aapt resource value: 0x7f050004
			public const int ignoring_battery_optimization_notification_message = 2131034116;
			
			// aapt resource value: 0x7f050005
			public const int notification_channel_other_name = 2131034117;
			
			// aapt resource value: 0x7f050006
			public const int notification_channel_receive_name = 2131034118;
			
			// aapt resource value: 0x7f050007
			public const int notification_channel_send_receive_error_name = 2131034119;
			
			// aapt resource value: 0x7f050008
			public const int notification_group_basic_name = 2131034120;
			
			// aapt resource value: 0x7f050009
			public const int notification_no_app_found = 2131034121;
			
			// aapt resource value: 0x7f05000a
			public const int notification_no_app_found_for_update = 2131034122;
		}
	}
}
