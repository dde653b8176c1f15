using System.Collections.Generic;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    /// <summary>
    ///     メールの移動操作はユーザーによって、
    ///     未送信のメール移動、メール自動フォルダ振り分けなどの単純なメール移動、
    ///     メール自動再送などのメールID、メールUIDが変わらなければIMAPによる
    ///     サーバー操作が必要ない場合も同様の振る舞いをする。(アカウントは一致していること）
    ///
    ///     マイボックスのメール間引き移動はインスタンスを作りマイボックスのIMAPフォルダとの整合性を取るため
    ///     同じアカウント間の移動であってもUIDの紐づけ変更が必要になる。
    ///
    ///     カスタム移動操作はメールの移動時に
    ///     移動操作が行われると移動前メールと移動成功メールのリストがCustomMoveOperationに渡される。
    ///     カスタム移動操作は移動前メール、(移動先で新規)移動後メールの両方を使って独自の
    ///     searchtext の登録処理、UID紐づけ、未送信など紐づけられてないメールの抹消などの操作を行う。
    /// </summary>
    public interface ICustomMoveOperation
    {
        /// <summary>
        ///     未送信メールの移動、メール自動再送、自動フォルダ移動など単純なメール移動
        ///     FolderId, AccountId, Uid, SearchText テーブルの更新等がメール移動時に自動的に行われる。
        /// </summary>
        /// <param name="realm"></param>
        /// <param name="accountId"></param>
        /// <param name="originalMessages"></param>
        /// <param name="movedMessages"></param>
        /// <param name="dstFolder"></param>
        void MoveMessage(RealmWrapper realm, int accountId, IList<MessageData> originalMessages,
                         IList<MessageData> movedMessages, FolderData dstFolder);
    }
}
