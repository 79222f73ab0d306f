using UnityEngine;

/// <summary>
/// Адаптер для элементов друга.
/// </summary>
public class SocialFriendItemController : AbstractUserItem
{   
    /// <summary>
    /// This extends the base avatar and name display with a surname and a selection checkbox.
    /// </summary>
    public UILabel Surname;
    
    /// <summary>
    /// The fields below are hidden in the inspector and are filled at runtime for each friend
    /// entry.
    /// </summary>
    public UIToggle Checkbox;

    /// <summary>
    /// Идентификатор
    /// </summary>
    [HideInInspector]
    public string Id;

    /// <summary>
    /// Полное имя
    /// </summary>
    [HideInInspector]
    public string Fullname;

    /// <summary>
    /// Получил ли бонус.
    /// </summary>
    [HideInInspector]
    public bool IsObtainBonus;
}
