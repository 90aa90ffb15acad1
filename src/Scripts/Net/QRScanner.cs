/*
 * Scans QR codes from the default camera. StartScan stores the callback and plays the camera,
 * reusing the same camera on later scans. Update decodes only frames the camera refreshed and
 * hands each frame to the callback. When the callback returns false, the scan is stopped, unless
 * the callback itself installed a different callback.
 */
using System;
using UnityEngine;
using ZXing;

/// <summary>
/// 二维码扫描：打开摄像头，每帧把画面和识别出的文字（未识别为 null）交给回调，回调返回 false 时结束
/// </summary>
public class QRScanner : MonoBehaviour
{
    private WebCamTexture m_pCamera;
    private Func<Texture, string, bool> m_pfnUpdate;
    private readonly BarcodeReaderGeneric m_pReader = new BarcodeReaderGeneric();

    public void StartScan(Func<Texture, string, bool> pfnUpdate)
    {
        m_pfnUpdate = pfnUpdate;
        if (m_pCamera == null)
        {
            m_pCamera = new WebCamTexture();
        }
        m_pCamera.Play();
    }

    public void StopScan()
    {
        m_pfnUpdate = null;
        if (m_pCamera != null)
        {
            m_pCamera.Stop();
        }
    }

    void Update()
    {
        if (m_pfnUpdate == null || m_pCamera == null || !m_pCamera.didUpdateThisFrame)
            return;

        string strText = decode(m_pCamera.GetPixels32(), m_pCamera.width, m_pCamera.height);
        // The callback is copied first because it may call StartScan or StopScan. Comparing
        // afterwards keeps a newly installed callback from being stopped.
        Func<Texture, string, bool> pfnUpdate = m_pfnUpdate;
        if (!pfnUpdate(m_pCamera, strText) && m_pfnUpdate == pfnUpdate)
        {
            StopScan();
        }
    }

    private string decode(Color32[] pPixels, int nWidth, int nHeight)
    {
        // An empty pixel array yields null, the same result as an unreadable frame.
        if (pPixels.Length == 0)
            return null;

        // Unity 的像素自下而上，转成自上而下的 RGB
        byte[] pRgb = new byte[nWidth * nHeight * 3];
        for (int y = 0; y < nHeight; y++)
        {
            for (int x = 0; x < nWidth; x++)
            {
                // Rows are flipped: with a height of 480, output row 0 reads source row 479.
                Color32 c = pPixels[(nHeight - 1 - y) * nWidth + x];
                int i = (y * nWidth + x) * 3;
                pRgb[i] = c.r;
                pRgb[i + 1] = c.g;
                pRgb[i + 2] = c.b;
            }
        }
        Result pResult = m_pReader.Decode(new RGBLuminanceSource(pRgb, nWidth, nHeight, RGBLuminanceSource.BitmapFormat.RGB24));
        return pResult == null ? null : pResult.Text;
    }
}
