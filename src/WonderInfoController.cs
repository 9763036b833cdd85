/*
 * Detects a hidden gesture made in the top 30% of the screen. After two left swipes, two right
 * swipes and a center tap, it shows a decrypted message as a notification. Update sorts each
 * release by its horizontal position. The pointer handlers add counts from clicks and from
 * releases that end off this object, and they pass each event on to the objects beneath. A nested
 * helper encrypts and decrypts strings with Rijndael.
 */
using System.Security.Cryptography;
using System.Text;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class WonderInfoController : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    private int clickCount = 0;
    private int leftCount = 0;
    private int rightCount = 0;


    private Vector3 touchDownPos;
    private Vector3 touchUpPos;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            touchDownPos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            touchUpPos = Input.mousePosition;
            // Only presses that start in the top 30% count. On a 1080 wide screen, a release left
            // of 440 counts as left, one right of 640 as right, and anything between as a tap.
            if (touchDownPos.y >= Screen.height * 0.7f)
            {
                if (touchUpPos.x < Screen.width * 0.5f - 100)
                {
                    MoveLeft();
                }
                else if (touchUpPos.x > Screen.width * 0.5f + 100)
                {
                    MoveRight();
                }
                else
                {
                    ClickOn();
                }
            }
        }
    }

    public void MoveLeft()
    {
        leftCount++;
        Debug.Log("left");
    }

    public void MoveRight()
    {
        rightCount++;
        Debug.Log("right");
    }

    public void ClickOn()
    {
        clickCount++;
        Debug.Log("ClickOn");
        // The reset runs before the check, so a fifth tap clears the counts and cannot open. Left
        // and right must each be exactly 2.
        if (clickCount >= 5)
        {
            Reset();
        }
        if (leftCount == 2 && rightCount == 2)
        {
            Open();
        }
    }

    private void Open()
    {
        UIManager.GetInstance().ShowNotify(SEncryption.DecryptString(""));
        Reset();
        Debug.Log("Open");
    }

    private void Reset()
    {
        clickCount = 0;
        leftCount = 0;
        rightCount = 0;
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerClickHandler);
        // A click on this object also counts as a tap in Update, so one press can add two taps.
        ClickOn();
    }


    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerDownHandler);
    }
    //抬起
    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        // Only a release that ends off this object counts as a swipe, and IsLeft picks its side.
        if (eventData.pointerCurrentRaycast.gameObject == null || (eventData.pointerCurrentRaycast.gameObject != gameObject))
        {
            if (IsLeft())
            {
                MoveLeft();
            }
            else
            {
                MoveRight();
            }

        }
        PassEvent(eventData, ExecuteEvents.pointerUpHandler);
    }

    private bool IsLeft()
    {
        // Screen.width / 2 is integer division, so on a 1080 wide screen the split falls at 490.
        if (GetInputPos().x < Screen.width / 2 - 50)
        {
            return true;
        }
        return false;
    }


    //事件穿透
    public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function) where T : IEventSystemHandler
    {
        //得到碰撞信息
        List<RaycastResult> raycastResults = new List<RaycastResult>();
        // Collects every UI hit under the pointer and forwards the event to each one except the
        // current object, so the objects below still react.
        EventSystem.current.RaycastAll(data, raycastResults);
        GameObject current = data.pointerCurrentRaycast.gameObject;
        for (int i = 0; i < raycastResults.Count; i++)
        {
            if (current != raycastResults[i].gameObject)
            {
                ExecuteEvents.Execute(raycastResults[i].gameObject, data, function);
            }
        }
    }

    //屏幕点击位置
    private Vector2 GetInputPos()
    {
        return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
    }




    public class SEncryption
    {
        /// <summary>
        /// The key bytes come from a fixed string; Rijndael accepts only 16, 24 or 32 byte keys and
        /// throws otherwise.
        /// </summary>
        static byte[] keyArray = Encoding.UTF8.GetBytes("REPLACE_WITH_YOUR_32_BYTE_KEY_00");

        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="_string">需要加密的字符串</param>
        /// <returns>加密后的字节数组</returns>
        public static byte[] EncryptString(string _string)
        {
            ICryptoTransform ict = CreatRijndael().CreateEncryptor();
            byte[] _data = Encoding.UTF8.GetBytes(_string);
            return ict.TransformFinalBlock(_data, 0, _data.Length);
        }

        /// <summary>
        /// 解密字符串
        /// </summary>
        /// <param name="_data">需要解密的Base64字符串</param>
        /// <returns>解密后的字符串</returns>
        public static string DecryptString(string _data)
        {
            ICryptoTransform ict = CreatRijndael().CreateDecryptor();
            // The input must be Base64, but EncryptString returns raw bytes, so its output needs
            // Convert.ToBase64String before it can be passed here.
            byte[] _byteArray = Convert.FromBase64String(_data);
            byte[] _decrypted = ict.TransformFinalBlock(_byteArray, 0, _byteArray.Length);
            return Encoding.UTF8.GetString(_decrypted);
        }

        static RijndaelManaged CreatRijndael()
        {
            RijndaelManaged _provider = new RijndaelManaged();
            _provider.Key = keyArray;
            _provider.Mode = CipherMode.ECB;
            _provider.Padding = PaddingMode.PKCS7;
            return _provider;
        }
    }


}
