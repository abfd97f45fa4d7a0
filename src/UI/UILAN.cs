/*
 * Lists LAN games found by discovery and leads into the lobby. Reset sets localized texts, shows
 * the info panel and starts discovery listening with callbacks that show or hide the load UI and
 * show tip messages. About once a second, Update reconciles the grid with discovery's received
 * list: it removes blocks whose address is gone and adds one block per new address. Picking a
 * block opens the lobby with that address, Create opens it with an empty one, and Exit stops
 * discovery and loads a scene.
 */
using UnityEngine;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/UILAN")]
    public class UILAN : UIBase
    {
        public UILabel lab_Finding;
        public UILabel lab_Create;
        public UILabel lab_InfoPanelTitle;
        public UILabel lab_InfoPanelInfoA;
        public UILabel lab_InfoPanelInfoB;
        public GameObject but_Exit;
        public GameObject but_Info;
        public GameObject but_Create;
        public GameObject but_OK;
        public GameObject pan_Info;
        public UIGrid grid;
        public GameObject pre_Block;

        /// <summary>
        /// One entry per address currently shown in the grid; kept in step with the grid children
        /// by updateBlockList.
        /// </summary>
        private System.Collections.Generic.List<UILANBlock> _blocks;
        private float _blockUpdateTimer;

        public override void Init()
        {
            _blocks = new System.Collections.Generic.List<UILANBlock>();
            UIEventListener.Get(but_Exit).onPress += onExitButtonPressHandler;
            UIEventListener.Get(but_Info).onPress += onInfoButtonPressHandler;
            UIEventListener.Get(but_Create).onPress += onCreateGameButtonPressHandler;
            UIEventListener.Get(but_OK).onPress += onOKButtonPressHandler;
        }

        public override void Reset()
        {
            lab_Finding.text = Data.LanguageHelper.Instance.GetString("FINDING...");
            lab_Create.text = Data.LanguageHelper.Instance.GetString("CREATE");
            lab_InfoPanelTitle.text = Data.LanguageHelper.Instance.GetString("WELCOME TO MULTIPLAYER!");
            lab_InfoPanelInfoA.text = Data.LanguageHelper.Instance.GetString("CONNECT TO THE SAME WIFI NETWORK AS YOUR FRIENDS");
            lab_InfoPanelInfoB.text = Data.LanguageHelper.Instance.GetString("PUBLIC WIFI NETWORKS MAY HAVE DECREASED PERFORMANCE");
            pan_Info.SetActive(true);
            _blockUpdateTimer = 0;
            LANGame.LANNetwork.Instance.discovery.StartListen(() => { ELROREL.Core.gbb.GetUIManager.Load().Show(); }, () => { ELROREL.Core.gbb.GetUIManager.Load().Hide(); }, msg => { ELROREL.Core.gbb.GetUIManager.Tips(msg); });
        }

        void Update()
        {
            // The frame that pushes the timer to 1 or more does not update; the next frame does
            // and drops the overshoot. At 0.02 s per frame, for example, that is about every 51
            // frames.
            if (_blockUpdateTimer >= 1)
            {
                _blockUpdateTimer = 0;
                updateBlockList();
            }
            else
            {
                _blockUpdateTimer += Time.deltaTime;
            }
        }

        public override void Dispose()
        {
            UIEventListener.Get(but_Exit).onPress -= onExitButtonPressHandler;
            UIEventListener.Get(but_Info).onPress -= onInfoButtonPressHandler;
            UIEventListener.Get(but_Create).onPress -= onCreateGameButtonPressHandler;
            UIEventListener.Get(but_OK).onPress -= onOKButtonPressHandler;
        }

        private void updateBlockList()
        {
            var discovery = LANGame.LANNetwork.Instance.discovery;
            UILANBlock block = null;
            // Walks backwards so RemoveAt does not skip the entry that slides into the removed
            // slot. A negative index from discovery means the address is no longer received.
            for (int i = _blocks.Count - 1; i >= 0; i--)
            {
                block = _blocks[i];
                if (discovery.GetReceivedDatasIndex(block.address) < 0)
                {
                    grid.RemoveChild(block.myTransform);
                    _blocks.RemoveAt(i);
                    Destroy(block.myGameObject);
                }
            }

            // Each new block is added to _blocks right away, so an address that appears twice in
            // the received list still gets only one block.
            for (int i = discovery.receivedDatas.Count - 1; i >= 0; i--)
            {
                if (!isBlockContains(discovery.receivedDatas[i].address))
                {
                    block = Instantiate(pre_Block).GetComponent<UILANBlock>();
                    block.Reset(discovery.receivedDatas[i].address, onBlockButtonPressHandler);
                    block.myTransform.parent = grid.transform;
                    block.myTransform.localScale = Vector3.one;
                    // Asks the grid to lay out its children again after a child is added.
                    grid.repositionNow = true;

                    _blocks.Add(block);
                }
            }
        }

        /// <summary>
        /// Exact string comparison of addresses, scanning every shown block.
        /// </summary>
        private bool isBlockContains(string address)
        {
            for (int i = _blocks.Count - 1; i >= 0; i--)
            {
                if (_blocks[i].address.Equals(address))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Closes this list and opens the lobby, passing false with the chosen block's address.
        /// </summary>
        private void onBlockButtonPressHandler(UILANBlock block)
        {
            ELROREL.Core.gbb.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
            ELROREL.Core.gbb.GetUIManager.OpenUI("UILANLobby").GetComponent<UILANLobby>().Reset(false, block.address);
        }

        private void onExitButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                // Stops discovery before leaving the scene.
                LANGame.LANNetwork.Instance.discovery.Stop();
                ELROREL.Core.gbb.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
                GameManager.LoadScene();
            }
        }

        private void onInfoButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                pan_Info.SetActive(true);
            }
        }

        /// <summary>
        /// Opens the lobby with true and an empty address, in contrast to the block path.
        /// </summary>
        private void onCreateGameButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                ELROREL.Core.gbb.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
                ELROREL.Core.gbb.GetUIManager.OpenUI("UILANLobby").GetComponent<UILANLobby>().Reset(true, string.Empty);
            }
        }

        private void onOKButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                pan_Info.SetActive(false);
            }
        }
    }
}
