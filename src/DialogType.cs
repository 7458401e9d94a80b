using UnityEngine;


/// <summary>
/// ダイアログタイプ
/// </summary>
public enum DialogType
{
    OKDialog,
    YesNoDialog
}
