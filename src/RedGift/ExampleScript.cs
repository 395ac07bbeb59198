/*
 * Keyboard-driven driver for trying the red gift flow in a running scene. Start fetches the
 * context dispatcher, and each frame KeyControl turns one key press into a request event on it;
 * the listening mediator and commands then do the work. Unity runs Start before the first Update,
 * so _dispatcher is set before any key is read.
 */
using System.Collections.Generic;
using UnityEngine;
using v2;

namespace RedGift
{
    public class ExampleScript : MonoBehaviour
    {
        private strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher _dispatcher;

        public void Start()
        {
            _dispatcher = StrangeIocUtils.GetContextDispatcher();
        }

        public void Update()
        {
            KeyControl();
        }

        /// <summary>
        /// The else-if chain means only the first matching key in this order (A, S, D, F, R, T)
        /// acts in a frame, even if several are pressed together.
        /// </summary>
        private void KeyControl()
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                _dispatcher.Dispatch(RedGiftEvents.BagInfoReq);
            }
            else if (Input.GetKeyDown(KeyCode.S))
            {
                //以RedGift为入口
                //如果有可领取的红包，则会弹窗
                _dispatcher.Dispatch(RedGiftEvents.CheckQuestStateReq);
            }
            else if (Input.GetKeyDown(KeyCode.D))
            {
                _dispatcher.Dispatch(RedGiftEvents.AcceptOpenReq);
            }
            else if (Input.GetKeyDown(KeyCode.F))
            {
                _dispatcher.Dispatch(RedGiftEvents.ExchangeGemOpenReq);
            }
            else if (Input.GetKeyDown(KeyCode.R))
            {
                List<PsRedGiftGoodsOpt> options = new List<PsRedGiftGoodsOpt>();
                options.Add(new PsRedGiftGoodsOpt() {type = 1, amount = 10});
                options.Add(new PsRedGiftGoodsOpt() {type = 0, amount = 20});
                options.Add(new PsRedGiftGoodsOpt() {type = 0, amount = 50});
                options.Add(new PsRedGiftGoodsOpt() {type = 0, amount = 100});
            }
            else if (Input.GetKeyDown(KeyCode.T))
            {
                // Reads two option values by key as ints and logs them.
                var gpvManager = StrangeIocUtils.GetInstance<IGpvOptionManager>();
                Debug.Log(string.Format("Test 1001 : {0}", gpvManager.GetValue<int>("1001")));
                Debug.Log(string.Format("Test 1002 : {0}", gpvManager.GetValue<int>("1002")));
            }
        }
    }
}
