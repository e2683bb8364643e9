using GameCore.UI.Common;
using System.Collections.Generic;
using UnityEngine;
using GameCore.Common;
using GameCore.Tools;

/// <summary>
/// скрипт отвечающий за отображения интерфейса админа
/// </summary>
public class HideAdminElements : MonoBehaviour
{
    public static List<HideAdminElements> listOfElements = new List<HideAdminElements>();

    /// <summary>
    /// Скрываем объект, если нужно
    /// </summary>
    public static void ForceUpdateStates()
    {
        // Reapplies visibility to every registered element, for example after the admin setting
        // changes.
        foreach (var item in listOfElements)
            GameTools.SetObjActive(item.gameObject, item.checkVisible);
    }

    /// <summary>
    /// Скрываем объект, если нужно
    /// </summary>
    void Awake()
    {
        // The check keeps repeated Awake calls from adding the same element twice.
        if (!listOfElements.Contains(this))
            listOfElements.Add(this);
        GameTools.SetObjActive(gameObject, checkVisible);
    }

    void OnDestroy()
    {
        // A destroyed element leaves the list, so reapplying visibility reaches only live ones.
        listOfElements.Remove(this);
    }

    /// <summary>
    /// Проверка возможности отображения
    /// </summary>
    public bool checkVisible
    {
        get
        {
            // On PC elements shown in the editor or Windows player, the admin setting is ignored.
            if (isShowOnPC)
            {
                if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    return true;
                }
            }

            // Otherwise the element is shown only when admin display is on and the build is not a
            // release.
            return UISettings.isShowAdmin && !ActionManager.Instance.isReleaseVersion;
        }
    }

    public bool isShowOnPC; //Показывать ли на компе
}
