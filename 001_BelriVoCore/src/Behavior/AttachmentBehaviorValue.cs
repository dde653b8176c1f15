/*
 * Holds a BehaviorSubject<bool> together with a CheckAttachmentReceiveFinishNotification, so a
 * boolean state stream and its notification object travel as one value.
 */
using Unity.Lifetime;
using Unity.Injection;
using System.Reactive.Linq;
using BelriVo.Core.DataStore;
using BelriVo.Core.Common.Extensions;
using BelriVo.Core.Common.Utility;
using System.Reactive.Disposables;
using System.Collections.Concurrent;
using System.Reactive.Subjects;

namespace BelriVo.Core.Behavior
{
  internal class AttachmentBehaviorValue
  {
    public BehaviorSubject<bool> Subject { get; set; }

    public CheckAttachmentReceiveFinishNotification Notification { get; set; }
  }
}
