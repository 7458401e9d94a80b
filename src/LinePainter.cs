/*
 * Draws a graph on per-lane canvases. Paint_Point, which can be called as an RPC, places a point
 * prefab at the character's position on the chosen lane's canvas. It moves the point vertically
 * according to bpm, keeps it in list_Point, and then Paint_Line redraws the LineRenderer through
 * every stored point. SetInstance must supply the canvases and renderer first.
 * Chage_UpperPos_LowPos may change the vertical range used by later points.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class LinePainter : MonoBehaviourPunCallbacks
{
    // 点のプレハブ
    [SerializeField]
    private GameObject point_Image_Prefab;
    // 点の配置
    private Canvas[] laneCanvas;
    // 線描画コンポーネント
    private LineRenderer lineRenderer;
    // 制限
    private const float bpm_upper_limit = 150f;
    private const float bpm_lower_limit = 30.0f;
    // 座標格納
    private List<GameObject> list_Point = new List<GameObject>();
    // 位置の値限界
    private float position_upper_limit = 9f;
    private float position_lower_limit = -9f;

    /// <summary>
    /// 使用インスタンスのセッター
    /// </summary>
    public void SetInstance(Canvas[] lane_canvas, LineRenderer line_renderer)
    {
        // Both checks only log; the values are still assigned as given.
        if (lane_canvas == null)
        {
            Debug.LogError("canvas is error.");
        }
        if (line_renderer == null)
        {
            Debug.LogError("line_rendere is null");
        }

        this.laneCanvas = lane_canvas;
        this.lineRenderer = line_renderer;
    }

    public void Chage_UpperPos_LowPos(float max, float min)
    {
        position_upper_limit = max;
        position_lower_limit = min;
    }

    /// <summary>
    /// 点を打つ
    /// </summary>
    [PunRPC]
    public void Paint_Point(Vector3 characterPos, float bpm, int lane_number)
    {
        // レーン番号が範囲外なら何もしない
        if (laneCanvas == null || lane_number < 0 || lane_number >= laneCanvas.Length)
        {
            // Without canvases, or with a bad lane, no point is created and the line is left
            // unchanged.
            Debug.LogError("lane_number is out of range.");
            return;
        }

        // キャラクターの位置座標に点プレハブを生成
        GameObject paint_image_temp = Instantiate(point_Image_Prefab,
         characterPos, Quaternion.Euler(90, 0, 0),
         laneCanvas[lane_number].transform);

        // bpmをy座標の値に変換
        float position_y = (bpm - bpm_lower_limit) * ((position_upper_limit - position_lower_limit) / (bpm_upper_limit - bpm_lower_limit)) + position_lower_limit;
        // 変換したものがオーバーしないように制限
        position_y = Mathf.Clamp(position_y, position_lower_limit, position_upper_limit);

        // 制限したy座標を画像座標に代入
        Vector3 temp_pos = paint_image_temp.transform.localPosition;
        // Local z is reset to 0 so the point lies flat on its lane canvas.
        paint_image_temp.transform.localPosition = new Vector3(temp_pos.x, position_y, 0);
        // 配列に座標を格納
        list_Point.Add(paint_image_temp);
        // The whole line is rebuilt from every stored point after each new one.
        Paint_Line();
    }

    /// <summary>
    /// 線を引く
    /// </summary>
    public void Paint_Line()
    {
        // 点の個数を制限する
        lineRenderer.positionCount = list_Point.Count;
        for (int i = 0; i < list_Point.Count; i++)
        {
            // 点の座標を線の座標に変換する
            Vector3 posotion = list_Point[i].transform.position;
            // The line uses each point's world x and z at a fixed height of -1.
            posotion = new Vector3(posotion.x, -1, posotion.z);
            // 線の座標を設定する
            lineRenderer.SetPosition(i, posotion);

            Debug.Log(lineRenderer.gameObject, lineRenderer.gameObject);
        }
    }
}
