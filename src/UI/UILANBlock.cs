/*
 * Shows one found address in the LAN list; releasing a press on the block's own object calls the
 * stored callback with the block itself.
 */
using System;
using UnityEngine;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/UILANBlock")]
    public class UILANBlock : UIBase
    {
        public string address;
        public UILabel lab_Address;
        public Action<UILANBlock> callback;

        public override void Init()
        {
            UIEventListener.Get(myGameObject).onPress += onPressHandler;
        }

        public override void Reset()
        {
            
        }

        /// <summary>
        /// The callback is assigned, not added, so a second Reset replaces the earlier one.
        /// </summary>
        public void Reset(string address, Action<UILANBlock> callback)
        {
            this.address = address;
            this.callback = callback;
            lab_Address.text = address;
        }

        public override void Dispose()
        {
            UIEventListener.Get(myGameObject).onPress -= onPressHandler;
        }

        /// <summary>
        /// Acts only on release, and does nothing while no callback has been set.
        /// </summary>
        private void onPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                if (callback != null)
                {
                    callback(this);
                }
            }
        }
    }
}
