/*
 * Lists the release-note pages in display order and defines the bundle keys that carry each page's
 * data into a dialog fragment. ShowMultiplePageDialog moves through ReleaseNote by index, and each
 * page's first and last flags decide which buttons its dialog shows.
 */
using System.Collections.Generic;
using DRARINIX.Common.Droid.Resources;

namespace DRARINIX.Common.Droid.ReleaseNote
{
    public class ReleaseNoteDialogSettings
    {
        /// <summary>
        /// Three pages: the first has a Next button, the middle one Back and Next, and the last
        /// Back and Close; the first two share release_note_dialog1 and the last uses
        /// release_note_dialog2.
        /// </summary>
        public readonly List<ReleaseNoteDialogArguments> ReleaseNote = new List<ReleaseNoteDialogArguments>
        {
            new ReleaseNoteDialogArguments(DrarinixDroidResources.ReleaseNoteTitle1, Resource.Drawable.release_note_img_1, Resource.Layout.release_note_dialog1, isFirstPage:true ),
            new ReleaseNoteDialogArguments(DrarinixDroidResources.ReleaseNoteTitle2, Resource.Drawable.release_note_img_2, Resource.Layout.release_note_dialog1, isFirstPage:false),
            new ReleaseNoteDialogArguments(DrarinixDroidResources.ReleaseNoteTitle3, Resource.Drawable.ena_2, Resource.Layout.release_note_dialog2, isLastPage:true)
        };
    }

    public class ReleaseNoteDialogArguments
    {
        /// <summary>
        /// These keys must match between what CreateDialog writes and what OnCreateDialog reads.
        /// </summary>
        public const string ArgumentKeyIsFirstPage = "isFirstPage";
        public const string ArgumentKeyIsLastPage = "isLastPage";
        public const string ArgumentKeyDialogLayout = "DialogLayout";
        public const string ArgumentKeyTitle = "title";
        public const string ArgumentKeyImage = "image";
        public string Title { get; }
        public bool IsFirstPage { get; }
        public bool IsLastPage { get; }
        public int DialogLayout { get; }
        public int Image { get; }
        /// <summary>
        /// Both flags default to false, so a middle page needs neither flag set.
        /// </summary>
        public ReleaseNoteDialogArguments(string title, int img, int dialogLayout, bool isFirstPage = false, bool isLastPage = false)
        {
            Title = title;
            Image = img;
            DialogLayout = dialogLayout;
            IsFirstPage = isFirstPage;
            IsLastPage = isLastPage;
        }
    }


}
