using UnityEngine;

/// <summary>
/// 실행 중에 언어가 변환되는 라벨 표시 (csLabelFinder가 찾는다).
/// </summary>
public class csUILabelLanguageConvert : MonoBehaviour
{
}
