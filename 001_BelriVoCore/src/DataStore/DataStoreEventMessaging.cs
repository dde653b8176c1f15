/*
 * Publishes data-store change notifications for messages and folders through one Prism event
 * aggregator shared by every DataStoreMessagingCenter instance, and lets callers subscribe and
 * unsubscribe handlers. Each Notify method wraps its list in a DataStoreEventValue whose
 * constructor checks the event type against the payload and copies the list, then publishes it as
 * a DataStoreEvent. Because the aggregator is static, a handler registered through one instance
 * receives events raised through any other.
 */
using System.Collections.Generic;
using BelriVo.Core.Utility;
using Prism.Events;

namespace BelriVo.Core.DataStore
{
  public class DataStoreMessagingCenter : IDataStoreMessagingCenter
  {
    /// <summary>
    /// Static and created once, so it is the single point connecting all publishers and
    /// subscribers; it also serves as the lock object for Subscribe and Unsubscribe.
    /// </summary>
    public static IEventAggregator sInstance { get; } = new EventAggregator();
    
    public DataStoreMessagingCenter()
    {
    }

    #region Handle Information Structure of Messages
    #region Notification by insertion, change, or deletion of Messages
    public void NotifyAddMessages(IList<IMessage> messages)
    {
      new CustomStopwatch("DataStoreMessagingCenter", "NotifyAddMessages");
      // A null list throws in the DataStoreEventValue constructor, so nothing is published for it.
      var eventValue = new DataStoreEventValue(DataStoreEventType.AddMessages, messages);

      sInstance.GetEvent<DataStoreEvent>().Publish(eventValue);
    }

    public void NotifyDeleteMessages(IList<long> messageIds)
    {
      new CustomStopwatch("DataStoreMessagingCenter", "NotifyDeleteMessages");
      var eventValue = new DataStoreEventValue(DataStoreEventType.DeleteMessages, messageIds);

      sInstance.GetEvent<DataStoreEvent>().Publish(eventValue);
    }

    public void NotifyUpdateMessages(IList<IMessage> messages)
    {
      new CustomStopwatch("DataStoreMessagingCenter", "NotifyUpdateMessages");
      var eventValue = new DataStoreEventValue(DataStoreEventType.UpdateMessages, messages);

      sInstance.GetEvent<DataStoreEvent>().Publish(eventValue);
    }

    public void NotifyMoveMessages(IList<IMessage> messages)
    {
      new CustomStopwatch("DataStoreMessagingCenter", "NotifyMoveMessages");
      var eventValue = new DataStoreEventValue(DataStoreEventType.MoveMessages, messages);

      sInstance.GetEvent<DataStoreEvent>().Publish(eventValue);
    }

    public void NotifyAddFolders(IList<IFolder> folders)
    {
      new CustomStopwatch("DataStoreMessagingCenter", "NotifyAddFolders");
      var eventValue = new DataStoreEventValue(DataStoreEventType.AddFolders, folders);

      sInstance.GetEvent<DataStoreEvent>().Publish(eventValue);
    }

    public void NotifyDeleteFolders(IList<long> folderIds)
    {
      new CustomStopwatch("DataStoreMessagingCenter", "NotifyDeleteFolders");
      // The explicit null for messageIds is needed so that folderIds reaches its parameter
      // positionally in the three-argument constructor.
      var eventValue = new DataStoreEventValue(DataStoreEventType.DeleteFolders, null, folderIds);

      sInstance.GetEvent<DataStoreEvent>().Publish(eventValue);
    }

    public void NotifyUpdateFolders(IList<IFolder> folders)
    {
      new CustomStopwatch("DataStoreMessagingCenter", "NotifyUpdateFolders");
      var eventValue = new DataStoreEventValue(DataStoreEventType.UpdateFolders, folders);

      sInstance.GetEvent<DataStoreEvent>().Publish(eventValue);
    }
    #endregion
    #endregion

    #region Register and delete subscribers
    public void Subscribe(System.Action<DataStoreEventValue> subScriber)
    {
      // The lock makes the Contains check and the Subscribe call one step relative to other
      // Subscribe and Unsubscribe calls, so the same delegate is not registered twice even when
      // two threads subscribe it at once.
      lock (DataStoreMessagingCenter.sInstance)
      {
        if (!sInstance.GetEvent<DataStoreEvent>().Contains(subScriber))
        {
          sInstance.GetEvent<DataStoreEvent>().Subscribe(subScriber);
        }
      }
    }

    public void Unsubscribe(System.Action<DataStoreEventValue> subScriber)
    {//> 購読者の登録・削除
      lock (DataStoreMessagingCenter.sInstance)
      {
        sInstance.GetEvent<DataStoreEvent>().Unsubscribe(subScriber);
      }
    }
    #endregion
  }

  public class DataStoreEvent : PubSubEvent<DataStoreEventValue>
  {
  }

  public class DataStoreEventValue
  {
    #region Handle of information structure of Messages
    public DataStoreEventType EventType { get; private set; } // A type of event
    public IList<IMessage> Messages { get; private set; } // A group of messages which is the domain of the event
    public IList<long> MessageIds { get; private set; } // A group of message IDs which is the domain of the event
    public IList<IFolder> Folders { get; private set; } // フォルダを複数通知する対象
    public IList<long> FolderIds { get; private set; } // フォルダIDを複数通知する対象
    #endregion

    /// <summary>
    /// Message payload constructor: accepts only AddMessages, UpdateMessages and MoveMessages,
    /// copies the list into a new List so later changes to the caller's list do not alter the
    /// published value, and leaves the id and folder lists null.
    /// </summary>
    public DataStoreEventValue(DataStoreEventType type, IList<IMessage> messages)
    {
      if (messages == null)
      {
        throw new System.ArgumentNullException();
      }
      if (type != DataStoreEventType.AddMessages && type != DataStoreEventType.UpdateMessages && type != DataStoreEventType.MoveMessages)
      {
        throw new System.ArgumentException();
      }
      this.EventType = type;
      this.Messages = new List<IMessage>(messages);
    }

    /// <summary>
    /// Folder payload constructor for AddFolders and UpdateFolders only; other types throw
    /// ArgumentException and a null list throws ArgumentNullException.
    /// </summary>
    public DataStoreEventValue(DataStoreEventType type, IList<IFolder> folders)
    {
      if (folders == null)
      {
        throw new System.ArgumentNullException();
      }
      switch (type)
      {
        case DataStoreEventType.AddFolders:
        case DataStoreEventType.UpdateFolders:
          this.EventType = type;
          this.Folders = new List<IFolder>(folders);
          break;
        default:
          throw new System.ArgumentException();
      }
    }

    /// <summary>
    /// Id-list constructor for the two delete types: the list matching the type is required, while
    /// the other list, if given, is copied too, so a DeleteMessages value can also carry FolderIds.
    /// </summary>
    public DataStoreEventValue(
      DataStoreEventType type
      , IList<long> messageIds = null
      , IList<long> folderIds = null
      )
    {
      switch (type)
      {
        case DataStoreEventType.DeleteMessages:
          if (messageIds == null)
          {
            throw new System.ArgumentNullException();
          }
          break;
        case DataStoreEventType.DeleteFolders:
          if (folderIds == null)
          {
            throw new System.ArgumentNullException();
          }
          break;
        default:
          throw new System.ArgumentException();
      }

      this.EventType = type;

      if (messageIds != null)
      {
        this.MessageIds = new List<long>(messageIds);
      }

      if (folderIds != null)
      {
        this.FolderIds = new List<long>(folderIds);
      }
    }
  }
}
