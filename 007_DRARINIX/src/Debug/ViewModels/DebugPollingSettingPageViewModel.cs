/*
 * Debug settings view model that, when a choice-type setting is touched, lists that setting's
 * child choices in an action sheet titled with the setting's title and applies the one picked.
 */
using System.Linq;
using System.Threading.Tasks;
using DRARINIX.Debug.Models;
using BelriVo.Core.UI.Debug.Models;
using BelriVo.Core.UI.Debug.ViewModels;
using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.UI.Resources;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms.Internals;

namespace DRARINIX.Debug.ViewModels
{
    
    public class DebugPollingSettingPageViewModel : DebugBaseMenuPageViewModel
    {
        [Preserve(Conditional = true)]
        public DebugPollingSettingPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDebugPollingSettingPageModel model) : base(navigationService, pageDialogService, model)
        {
                    
        }

        #region [ == 選択肢をダイアログで表示 == ]

        protected override async Task TouchedChoiceItemAction(SettingItemModel item)
        {
            await base.TouchedChoiceItemAction(item);

            // One button per child choice, in the order returned; each button's action passes both
            // the touched item and the chosen child to ExecuteSelectedChoiceItem.
            var actionSheetButtons =
                (await item.MakeChildChoiceItems())
                .Select(
                    (choiceItem) =>
                        ActionSheetButton.CreateButton(
                            choiceItem.ItemTitle,
                            async () => await item.ExecuteSelectedChoiceItem(item, choiceItem))
                )
              .ToList();

            // Cancel is appended last with an empty action, so with no child choices the sheet
            // shows only Cancel.
            actionSheetButtons.Add(ActionSheetButton.CreateCancelButton(AppResources.Cancel, () => { }));

            await PageDialogService.DisplayActionSheetAsync(item.Title, actionSheetButtons.ToArray());
        }

        #endregion
        
    
    }
}
