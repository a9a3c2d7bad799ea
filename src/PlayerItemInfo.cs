/// <summary>
/// 인벤토리 버튼의 아이템 정보 (csInventoryButtonItem.mItemInfo).
/// </summary>
public class PlayerItemInfo
{
}
