/*
 * Declares the kinds of setting row and the switch settings a row can toggle.
 */
namespace BelriVo.Core.UI.Models.Setting
{
    public enum SettingItemType
    {
        Navigation, // 別画面に遷移
        Switch, // スイッチ
        ChoiceItems, // 複数選択項目
        NestedItems, // ネストしたダイアログ
        EditorDialogItems, // 複数行入力項目
        Dialog // タップでダイアログを開く項目
    }

    public enum SettingsSwitchType
    {
        IsLoadExternalImage,
        IsUseSignature,
        IsReceiveOnlyHeader,
        /// <summary>
        /// This is an alias of IsLoadExternalImage, value 0, not a fourth switch.
        /// </summary>
        LoadExternalImageSettingKey = IsLoadExternalImage,
    }
}
