/*
 * Holds one static Action shared by the whole program; code subscribes with += and any code can
 * invoke it.
 */
using System;

public class GlobalEvent
{
    public static Action OnVipPanelClose;//VIP界面关闭
}
