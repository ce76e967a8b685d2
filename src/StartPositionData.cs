/*
 * Holds one start-position record whose coordinates arrive as "x,y,z" strings and are parsed on
 * demand into cached Vector3 fields. CreateGame reads the camera position, rotation and end
 * position, the player position and the light rotation from it when placing the scene and swinging
 * the camera. The speed-up string is only split, not converted, so grouping and parsing its parts
 * is left to the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class StartPositionData
{
	public int id { get; set; }

	//玩家初始位置
	public string RolePosition { get; set; }

	//AI随机初始座标半径（随机出生点范围）
	public float AIRadius { get; set; }

	//摄影机初始位置
	public string CameraPosition { get; set; }

	//摄影机初始旋转角度
	public string CameraRotation { get; set; }

	//加速场中心位置
	public string SpeedUpPosition { get; set; }

	//光源初始角度
	public string LightRotation { get; set; }

	public string CameraEndPosition { get; set; }

    /// <summary>
    /// Vector3.zero marks "not parsed yet"; a record whose value really is "0,0,0" is parsed again
    /// on every call but still returns zero.
    /// </summary>
    private Vector3 cameraPosition = Vector3.zero;
    private Vector3 cameraRotation = Vector3.zero;
    private Vector3 playerPos = Vector3.zero;
    private Vector3 lightRotation = Vector3.zero;
    private Vector3 cameraEndPosition = Vector3.zero;
    private List<string> SpeedUpList = new List<string>();

    /// <summary>
    /// Splits "x,y,z", so "1.5,2,0" gives (1.5, 2, 0) whatever the device's culture, and fewer
    /// than three parts throws IndexOutOfRangeException.
    /// </summary>
    public Vector3 GetCameraPosition()
    {
        // Parts beyond the third are ignored, so "1,2,3,4" gives (1, 2, 3).
        if (this.cameraPosition == Vector3.zero)
        {
            string[] tempArray = this.CameraPosition.Split(new char[] {','});
            float x = Single.Parse(tempArray[0], CultureInfo.InvariantCulture);
            float y = Single.Parse(tempArray[1], CultureInfo.InvariantCulture);
            float z = Single.Parse(tempArray[2], CultureInfo.InvariantCulture);

            this.cameraPosition = new Vector3(x, y, z);
        }

        return this.cameraPosition;
    }

    public Vector3 GetCameraRotation()
    {
        // Holds Euler angles in degrees; CreateGame.SetPos passes them to Quaternion.Euler.
        if (this.cameraRotation == Vector3.zero)
        {
            string[] tempArray = this.CameraRotation.Split(new char[] { ',' });
            float x = Single.Parse(tempArray[0], CultureInfo.InvariantCulture);
            float y = Single.Parse(tempArray[1], CultureInfo.InvariantCulture);
            float z = Single.Parse(tempArray[2], CultureInfo.InvariantCulture);

            this.cameraRotation = new Vector3(x, y, z);
        }

        return this.cameraRotation;
    }

    public Vector3 GetPlayerPosition()
    {
        // RolePosition becomes the main player's world position in SetPos.
        if (this.playerPos == Vector3.zero)
        {
            string[] tempArray = this.RolePosition.Split(new char[] { ',' });
            float x = Single.Parse(tempArray[0], CultureInfo.InvariantCulture);
            float y = Single.Parse(tempArray[1], CultureInfo.InvariantCulture);
            float z = Single.Parse(tempArray[2], CultureInfo.InvariantCulture);

            this.playerPos = new Vector3(x, y, z);
        }

        return this.playerPos;
    }

    public Vector3 GetLightRotation()
    {
        // Parsed like the other vectors; SetPos applies it to the object named Directional Light.
        if (this.lightRotation == Vector3.zero)
        {
            string[] tempArray = this.LightRotation.Split(new char[] { ',' });
            float x = Single.Parse(tempArray[0], CultureInfo.InvariantCulture);
            float y = Single.Parse(tempArray[1], CultureInfo.InvariantCulture);
            float z = Single.Parse(tempArray[2], CultureInfo.InvariantCulture);

            this.lightRotation = new Vector3(x, y, z);
        }

        return this.lightRotation;
    }

    public Vector3 GetCamerMoveEndPos()
    {
        // Target of CreateGame.MoveCamera's tween; the swing then returns to GetCameraPosition.
        if (this.cameraEndPosition == Vector3.zero)
        {
            string[] tempArray = this.CameraEndPosition.Split(new char[] { ',' });
            float x = Single.Parse(tempArray[0], CultureInfo.InvariantCulture);
            float y = Single.Parse(tempArray[1], CultureInfo.InvariantCulture);
            float z = Single.Parse(tempArray[2], CultureInfo.InvariantCulture);

            this.cameraEndPosition = new Vector3(x, y, z);
        }

        return this.cameraEndPosition;
    }

    public List<string> GetSpeedUpList()
    {
        // Splits on every comma and keeps the raw strings, so "1,2,3,4,5,6" gives six entries, not
        // two vectors. An empty SpeedUpPosition yields one empty string, so the list is non-empty
        // and cached after the first call.
        if (this.SpeedUpList.Count == 0)
        {
            string[] tempArray = this.SpeedUpPosition.Split(new char[] { ',' });
            this.SpeedUpList = tempArray.ToList();
        }

        return this.SpeedUpList;
    }

}
