using UnityEngine;


/// <summary>
/// 教學腳本資料(註解是教學會被觸發的狀態)
/// </summary>
public enum eToturialStep
{
    /// <summary>
    /// Values follow declaration order. Finish_One_Stage takes the slot where an eleventh step
    /// would be, so it is 10 and s12_OpenShop is 11.
    /// </summary>
    s1_Buy_1stDog,               //一開始有0.5秒的間隔
    s2_Buy_2ndDog,                //當上升1隻數量後
    s3_Fuse,                     //當點過上升1隻數量
    s4_DragDogToRace,           //合成動畫結束
    s5_WaitToGetMoney,           //當上升1隻數量後
    s6_RecallDog,               //當進入競賽場景
    s7_NewBox,                //進入遊戲後下一個出現的獎勵盒
    s8_BoxClick,                //當上升1隻數量後
    s9_Fuse,                    //當上升1隻數量後
    s10_DragDogToRace,           //當上升1隻數量後
    Finish_One_Stage,           //當數量達2隻以上
    s12_OpenShop,               //出現獎勵盒的批次數為2時
    s13_RatePopup,              //金額滿100後會前往單一的估值教學
    s14_OpenStage2,             //出現至第二階段時  
    Finish_All,                 //結束全部的教學
}
