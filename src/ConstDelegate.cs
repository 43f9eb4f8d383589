/// <summary>
/// Two void, parameterless callback signatures that serve as notification hooks.
/// </summary>
public delegate void AfterBuyIAP();
public delegate void AfterSwitchStageObjectShow();
