/*
 * Plain data holders for editor-style alerts, with no logic. One class pairs a result's numeric
 * action code and title with any text entered. One pairs an action's code and title with a
 * command. The entry-alert arguments carry a title, body, placeholder and action list. They also
 * carry a completion source whose task yields the chosen action code and body.
 */
using System.Threading.Tasks;
using BelriVo.Core.UI.Resources;
using Prism.Services;

namespace BelriVo.Core.UI.Services
{
	public class EditorAlertResult
	{
		public int ActionCode { get; set; }

		public string ActionTitle { get; set; }

		public string EntryValue { get; set; }
	}

	public class EditorAlertAction
	{
        public int Code { get; set; }
		public string Title { get; set; }
		public System.Windows.Input.ICommand Command { get; set; }
	}	
	
	public class EntryAlertArguments
	{
		public string Title { get; set; }

		public string Body { get; set; }

		public string Placeholder { get; set; }

		/// <summary>
		/// Get-only and created per instance, so each arguments object has its own source; awaiting
		/// Result.Task waits until a result is set on that source.
		/// </summary>
		public TaskCompletionSource<ActionResult> Result { get; } = new TaskCompletionSource<ActionResult>();

        public enum ActionCode
        {
            /// <summary>
            /// Values start at 1, so default(ActionCode), which is 0, matches no named member.
            /// </summary>
            Positive = 1,
            Negative = 2,
            Neutral = 3,
        }

		public class ActionInfo
		{
			public string Label { get; }

			public ActionCode ActionCode { get; }

			public ActionInfo(string label, ActionCode code)
			{
				Label = label;
				ActionCode = code;
			}
		}

		public class ActionResult
		{
			public string Body { get; }

            public ActionCode ActionCode { get; }

			public ActionResult(string body, ActionCode code)
			{
				Body = body;
				ActionCode = code;
			}
		}	


		public ActionInfo[] Actions { get; set; }

    }
}
