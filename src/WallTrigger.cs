/*
 * Acts as a trigger wall on a cube that stops moving ElementCube objects. When a cube enters while
 * the parent's ElementCube is stopped, the moving cube is halted at a computed position and
 * remembered as _linkCube. WallON decides whether the BoxCollider2D is enabled, via SetTrigger.
 * Reset closes the wall and WallOn opens it; for walls not tagged BottomWall they also deactivate
 * or activate the GameObject. SwitchWall starts a delayed check that may reopen the wall after
 * BattleConst.WallOpenTime, and _checkingTriggerTime blocks WallOn meanwhile. Bottom walls stay
 * active and reopen themselves from FixedUpdate.
 */
using UnityEngine;
using System.Collections;

public class WallTrigger : MonoBehaviour {
    BoxCollider2D _collider2D; //自身コライダー
    public ElementCube _linkCube; // 紐づける上のキューブ
    public ElementCube _belowCube; //紐づける下のキューブ
    public CubeSprite _sprite
    {
        get;
        set;
    }
    public bool WallON
    {
        get;
        set;
    }
    public Vector2 ParentPosition
    {
        get;
        set;
    }
    
    public bool _checkingTriggerTime
    {
        get;
        set;
    }
    bool skipIamStop = false;   //「IamStop」クリアせずか
    bool isBottomWall = false;  //下の壁か
    /// <summary>
    /// Offset added to the parent's or this object's position to get the stop position handed to a
    /// caught cube.
    /// </summary>
    public Vector2 PositioningPos = Vector2.zero; //アイテムを発生したトリガー位置
    
    void Awake() {
        _collider2D = GetComponent<BoxCollider2D>();
    }
    void Start () {
        // 下の壁のみ対象
        if(transform.parent != null && CompareTag("BottomWall")){
            // Snapshot taken once at Start; later moves of the parent are not reflected in
            // ParentPosition.
            ParentPosition = new Vector2(transform.parent.localPosition.x,transform.parent.localPosition.y);
            // Marks the wall as a bottom wall: it stays active through Reset and WallOn, and
            // FixedUpdate reopens it on its own.
            isBottomWall = true;
       
        }
    }
    void OnTriggerEnter2D(Collider2D other) {
        // 親が切り替わり中なら反応しない
        bool bSwitch = false;
        if (_sprite != null)
        {
            // While the parent's sprite is switching, any contact only closes the wall.
            bSwitch = _sprite.Switching;
            // 切り替え中なら停止する
            if (bSwitch)
            {
                Reset();    // 壁を閉じる
                return;
            }
        }
        
        // キューブ判定
        if (other.gameObject.CompareTag("ElementCube")){
            // 自分の子供なら抜ける
            if(transform.parent != null && transform.parent == other.gameObject.transform)
                return;
            //親の親が「IamSTOP」でないなら抜ける
            ElementCube parentElementCube = transform.parent.GetComponent<ElementCube>();
            // A parent with no ElementCube passes this check; a parent cube that is not stopped
            // ignores the contact.
            if(parentElementCube != null && parentElementCube.IamSTOP ==false)
                return;
            //実際の処理位置
            Vector2 _actualLocalPos = GetActualPositioningPos();
            // 止まったキューブ
            ElementCube _movedElementCube = other.gameObject.GetComponent<ElementCube>();
            // A cube marked willDestroy is ignored and the wall is left as it is. Otherwise the
            // cube stops at the computed position, becomes _linkCube, and records this wall's
            // parent as the object beneath it.
            if(_movedElementCube != null){
                //削除するなら抜ける
                if(_movedElementCube.willDestroy == true)
                    return;
                // 移動中のキューブを止める
                _movedElementCube.StopMove(_actualLocalPos);
                // リンキューブ登録
                _linkCube = _movedElementCube;
                // リンキューブの元(止まったキューブ)を登録
                _movedElementCube._whoBelowMe = transform.parent.transform;  

            } 
            // Reached by any ElementCube-tagged contact that passed the checks, even if the object
            // had no ElementCube component.
            Reset();
        }
    }
    Vector2 GetActualPositioningPos(){
        Vector2 _actualLocalPos = Vector2.zero;
        if(transform.parent != null){
            // Parented walls use the Start snapshot: a parent at (2, 5) with PositioningPos (0, 1)
            // gives (2, 6).
            _actualLocalPos = new Vector2(ParentPosition.x  + PositioningPos.x,
                                          ParentPosition.y  + PositioningPos.y);
        }else{
            _actualLocalPos = new Vector2(transform.localPosition.x  + PositioningPos.x,
                                          transform.localPosition.y       + PositioningPos.y);
            
        }
        return _actualLocalPos;
    }
	public void Reset () {
        WallON = false;
        //-----
        //「下の壁」は移動するため、isBottomWallのみ停止しない
        //-----
        SetTrigger();
        if(isBottomWall == false){
            gameObject.SetActive(false);
        }
                
        // Clearing the flag lets later WallOn and SwitchWall calls proceed.
        _checkingTriggerTime = false;
    }
    public void WallOn(){
        // Ignored while a SwitchWall check is pending.
        if(_checkingTriggerTime == true)     // 開いてもよいか判定中なら抜ける
            return;
        WallON = true;
        //-----
        //「下の壁」は移動するため、isBottomWallのみ停止しない
        //-----
        if(isBottomWall == false){
            gameObject.SetActive(true);
        }
        SetTrigger();
        
        // Cancels any pending delayed resume so the linked cube is not resumed twice.
        CancelInvoke("LinkCubeResume");
        // リンクあって止まっているキューブがある場合 アイテムの上のキューブ
        if(_linkCube != null){
            // For example, an actual y of 6 against a stop y of 6.5 differs by 0.5, so the cube
            // stays stopped; a stop y of 8 would resume it at once.
            if(Mathf.Abs(GetActualPositioningPos().y - _linkCube.StopMovePosition.y) > 1){ // 近い位置に止まったキューブがあるなら対処しない
                LinkCubeResume();
            }

        }
    }
    public void SwitchWall(){
        if(_checkingTriggerTime == true)     // 判定中なら抜ける
            return;
        // For bottom walls the flag is set but no coroutine starts, so only Reset or
        // CancelCheckingTriggerTime clears it.
        _checkingTriggerTime = true;
        //-----
        //「下の壁」は手動で発生するため、isBottomWallのみ有効にしない
        //-----
        if(isBottomWall == false){
            gameObject.SetActive(true);
            // Stopping the running check by name first restarts the wait instead of running two
            // checks in parallel.
            StopCoroutine("CheckLinkCube");
            StartCoroutine("CheckLinkCube");
        }
    }
    //------------------------------------------------------------------
    // [機　能] 壁を閉じるかチェックし、基本的にOpen
    //------------------------------------------------------------------
    private IEnumerator CheckLinkCube()
    {
        // 指定時間待ち
        yield return new WaitForSeconds(BattleConst.WallOpenTime);
    
        //リンキューブがないことを確認
        if(_linkCube == null ||
            (_linkCube != null && (_linkCube.IamSTOP == false || _linkCube._whoBelowMe != transform.parent.transform))
            
        ){
            
            // The wall closes and deactivates. After another WallOpenTime, both the flag clear and
            // WallOn are scheduled; WallOn returns without opening if the flag is still set when
            // it runs.
            _checkingTriggerTime = true;
            WallON = false;
            SetTrigger();
            gameObject.SetActive(false);
            //判定中フラグがOffにならない場合があるので、ここで時間が絶つとfalseにする
            
            CancelInvoke("CancelCheckingTriggerTime");
            Invoke("CancelCheckingTriggerTime",BattleConst.WallOpenTime);
            CancelInvoke("WallOn");
            Invoke("WallOn",BattleConst.WallOpenTime);
        }else{
            
            // A stopped cube still rests on this wall's parent, so the wall keeps its state and
            // only the flag is cleared.
            _checkingTriggerTime = false;
        }
        
        
    }
    
    // 判定中フラグをOFFにする
    private void CancelCheckingTriggerTime(){
        _checkingTriggerTime = false;
    }

    void SetTrigger(){
        if(_collider2D != null){
            // The collider's enabled state follows WallON as it stands at this call.
            _collider2D.enabled = WallON;
        }
    }
    public void LinkCubeResumeMove(){
        if(_linkCube != null){
            //念のため、処理予約を着る
            CancelInvoke("LinkCubeResume");
            // The resume happens after CheckUpperCubeResumeMoveTime while the wall closes now;
            // _linkCube is kept so the delayed call still finds it.
            Invoke("LinkCubeResume",BattleConst.CheckUpperCubeResumeMoveTime);
            
            //リンキューブ復帰予約後、壁を閉じる
            WallON = false;
            SetTrigger();
            gameObject.SetActive(false);
        }else{
            // With no linked cube, the wall simply closes.
            Reset();
        }
    }
    
    void LinkCubeResume()
    {
        
        if(_linkCube != null)
        {
            _linkCube.ResumeMove();
        }
    }
    
    void FixedUpdate()
    {
        // Runs every physics step, so a closed bottom wall reopens as soon as no stopped,
        // non-switching cube sits on its parent; WallOn itself still returns early while a check
        // is pending.
        if(isBottomWall && WallON == false){// 下の壁、OFF かつ
           
            if(_linkCube == null ||                                     //「リンキューブがない」
              (_linkCube != null && _linkCube._sprite.Switching == false && // または「リンキューブにSwitching状態でない」かつ
              (_linkCube.IamSTOP == false || _linkCube._whoBelowMe != transform.parent)  //「アイテムにブロックが止まったい」または「止まったキューブ」のアイテムでない
            )){
                WallOn();
                
            }
        }
          
    }
    
    void OnDestroy()
    {
        // Drops the reference to the linked cube.
        _linkCube = null;    
    }
}
