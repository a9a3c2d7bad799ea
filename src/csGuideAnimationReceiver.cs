using UnityEngine;

//던전에서 애니매이션을 출력하고 실행 완료 시 작업할 내용을 처리하는 객체
public class csGuideAnimationReceiver : MonoBehaviour
{
	//부모에 종료 신호를 통보해줄 객체
	public csEventReceiver mListener;
	
	//주인공 애니메이션 종료 시점에 호출되는 함수
	//처리 완료 후 부모에 종료신호를 통보
	public void HeroAnimationEnd()
	{
		// Every handler here assumes mListener is assigned; each calls Listener with only a tag,
		// so _info and _transform stay null.
		mListener.Listener("HeroAnimationEnd");
	}
	
	//	画面移動の終わり判定用の関数
	public void MoveAnimationEnd()
	{
		// Called at the end of the screen move animation; the receiver tells this event apart from
		// the others by its tag string alone.
		mListener.Listener("MoveAnimationEnd");
	}
	
	//敵画面のアニメーションが終わり判定用の関数
	public void EnemyAnimationEnd()
	{
		mListener.Listener("EnemyAnimationEnd");
	}
	
	//通常攻撃画面のアニメーションが終わり判定用の関数
	public void AttackAnimationEnd()
	{
		mListener.Listener("AttackAnimationEnd");
	}
	
	//技の画面のアニメーションが終わり判定用の関数
	public void SkillAnimationEnd()
	{
		mListener.Listener("SkillAnimationEnd");
	}
}
