/*
 * Plays a scrolling world description. The text sprite rises each frame until it has passed its
 * own height plus the clip panel's height above its starting y. The story then begins and the
 * mediator closes.
 */
using System;
using UnityEngine;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class WorldDescMediator : BaseMediator {
    private CButton BG;

    private CSprite TextBG;

    private CSprite TextDesc;

    private CButton Next;

    private UIPanel scroll;

    private UIAtlas w_atlas;

    private GameObject m_worldDesc;

    private float time;

    private float DescLabely;

    public float TextMovespeed;

    public WorldDescMediator() {
        this.TextMovespeed = 0.3f;
    }

    protected override void AddEvent() {
        base.AddEvent();
        this.BG = (this.panel.GetElementBase("(Button)BG") as CButton);
        this.TextDesc = (this.panel.GetElementBase("(Sprite)WorldDesc") as CSprite);
        this.Next = (this.panel.GetElementBase("(Button)Next") as CButton);
        // The prefab y is read before the sprite is moved down to its fixed start, and the sprite
        // returns to it after the scroll ends.
        this.DescLabely = this.TextDesc.ElementObj.transform.localPosition.y;
        // The clipping UIPanel sits two levels above the sprite.
        this.scroll = this.TextDesc.ElementObj.transform.parent.parent.GetComponent<UIPanel>();
        BackgroundAnchor backgroundAnchor = this.BG.ElementObj.AddComponent<BackgroundAnchor>();
        backgroundAnchor.anchor = BackgroundAnchor.BKAnchor.Anchor_x_y;
        this.TextDesc.ElementObj.transform.localPosition = new Vector3(11f, -618.3f, 0f);
        this.Next.SetClickDelegate(new ClickDelegate(this.OnCancelDesc));
    }

    /// <summary>
    /// Opens the flyword panel, starts the battle trigger and enters the story before closing; both
    /// the Next button and the end of the scroll call it.
    /// </summary>
    private void OnCancelDesc(CButton Source) {
        SingletonObject<FlywordMediator>.GetInst().Open();
        SingletonObject<TriggerManager>.GetInst().StartBattle();
        SingletonBehaviour<ClientMain>.GetInst().EnterStory();
        base.Close(null);
    }

    public override void Open() {
        base.Open();
    }

    public override void Close(CButton source = null) {
        base.Close(source);
    }

    public override void Update() {
        if (!this.IsOpen) {
            return;
        }
        this.SpeedUp();
        // Example: a sprite height of 800, a panel height of 400 and a start y of 0 stop the
        // scroll once y reaches 1200.
        if (this.TextDesc.ElementObj.transform.localPosition.y < this.TextDesc.GetSpriteSize().y + this.scroll.height + this.DescLabely) {
            this.TextDesc.ElementObj.transform.Translate(Vector3.up * TimerEx.DeltaTime * this.TextMovespeed);
        }
        else {
            this.OnCancelDesc(null);
            this.TextDesc.ElementObj.transform.localPosition = new Vector3(this.TextDesc.ElementObj.transform.localPosition.x, this.DescLabely, this.TextDesc.ElementObj.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Resets the speed to 0.1 every frame before it is used, so the constructor's 0.3 is replaced;
    /// holding the left button anywhere except over Next raises it to 0.5.
    /// </summary>
    private void SpeedUp() {
        this.TextMovespeed = 0.1f;
        if (Input.GetMouseButton(0)) {
            Camera myCamera = this.MyCamera;
            Vector3 vector = myCamera.ScreenToWorldPoint(Input.mousePosition);
            if (this.Next.ElementObj.collider.bounds.Contains(vector)) {
                return;
            }
            this.TextMovespeed = 0.5f;
        }
    }

    public override void UpdatePanel() {
        base.UpdatePanel();
    }
}
