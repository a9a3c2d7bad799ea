using System.Collections.Generic;

// 로그인/세션 결과를 돌려받는 콜백
public delegate void SolrofenMethodDelegate(Dictionary<string, string> _result);
