/*
 * Holds a search's narrowing condition and its target folders and turns the condition into search
 * text on request. The folder list is copied on the way in and again on every read of
 * TargetFolders, so neither the caller's list nor changes to a returned list alter the stored
 * folders.
 */
using System.Collections.Generic;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 検索条件だよ。
    /// </summary>
    public class LocalSearchCondition : ISearchCondition
    {
        /// <summary>
        /// 絞り込み条件だよ。
        /// </summary>
        public IOperateCondition OperateCondition
        {
            get;
            // The internal setter lets assembly code replace the condition after construction;
            // outside callers can only read it.
            internal set;
        }

        /// <summary>
        /// 対象フォルダだよ。
        /// </summary>
        public IList<IFolder> TargetFolders
        {
            get
            {
                // Returns a fresh copy on each read; adding to or removing from it leaves this
                // condition unchanged.
                return new List<IFolder>(_targetFolders);
            }
        }

        private readonly List<IFolder> _targetFolders = new List<IFolder>();

        /// <summary>
        /// コンストラクタだよ。
        /// </summary>
        /// <param name="operateCondition">絞り込み条件だよ。</param>
        /// <param name="targetFolders">対象フォルダだよ。</param>
        public LocalSearchCondition(IOperateCondition operateCondition, IList<IFolder> targetFolders)
        {
            OperateCondition = operateCondition;
            // Copying here keeps later changes to the builder's list from reaching this condition;
            // a null list makes the List constructor throw.
            _targetFolders = new List<IFolder>(targetFolders);
        }

        /// <summary>
        /// 検索文字列化だよ。
        /// </summary>
        /// <returns>検索文字列だよ。</returns>
        public string ToSearchConditionString()
        {
            // Delegates to the condition; a null condition throws here, though
            // LocalSearchConditionBuilder.Build never passes null.
            return OperateCondition.OperateConditionText();
        }
    }
}
