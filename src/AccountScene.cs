/*
 * Account setup scene; it adds nothing to the CBaseScene base behaviour.
 */
using UnityEngine;

//设置场景账号脚本
public class AccountScene : CBaseScene
{
    public AccountScene()
    {
    }
}
