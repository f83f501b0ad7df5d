/*
 * Saves a PNG of the current frame at triple resolution into a fixed folder, named by the current
 * time to ten-thousandths of a second, then logs its path.
 */
using System;
using UnityEngine;

namespace GarvaNo
{
  public class CaptureScreenshot : MonoBehaviour
  {
    void Update()
    {
    }

    public static void CaptureScreenNow()
    {
      String targetPath = "D:\\Dropbox\\Personal\\TD\\ScreenShots";
      string screenshotPath = String.Format("{0}/Screenshot{1}.png", targetPath, DateTime.Now.ToString("yy_MM_dd_hh_mm_ss_ffff"));

      Application.CaptureScreenshot(screenshotPath, 3);
      Debug1.Log("Screenshot Captured to " + screenshotPath);
    }
  }
}
