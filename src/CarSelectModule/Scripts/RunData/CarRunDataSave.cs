/*
 * Loads the track's waypoint table from a Resources text asset into both car_info_base and
 * RoadInfo.Instance.roadinfo. It also offers helpers to write, read and delete run-data text files
 * under a platform-dependent base folder. Init must run first: it sets path, which
 * createCarDataFile builds its folder from, and clears the lists. LoadCarData triggers the table
 * load. The waypoint list it installs is the one CheckWayPoint indexes with racer.wpIndex.
 * randomCommon is a separate helper that returns distinct integers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class CarRunDataSave {

    //保存数据落地方式六
    public bool isUseSerialize;

    //保存数据落地方式七
    public string path = string.Empty;                              // 文件路径
    public string pathForSerialize = "res_c/car_run_data";

    //保存数据
    private List<car_data_point> car_run_info = new List<car_data_point>();                //车信息
    public List<car_data_point>[] car_info_array;                                           //车数组 
    public List<car_data_point> car_info_base = new List<car_data_point>();
    public bool isReadOk;                                                                    //标记是否可以读取 


    //初始化
    public void Init()
    {
        string pathText = string.Empty;
        // On platforms other than Android and Windows, path stays empty, so files go to a
        // "/car_run_data" folder at the root.
        if (Application.platform == RuntimePlatform.Android)
        {
            pathText = Application.persistentDataPath;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            pathText = Application.dataPath;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            pathText = Application.dataPath;
        }
        path = pathText;
        //清空赛车信息数组
        car_run_info.Clear();
        car_info_base.Clear();
    }

    /// <summary>
    /// 创建个人信息数据文件.txt     
    /// </summary>
    /// <param name="str">文件名</param>
    /// <param name="info">数据结构</param>
    public void createCarDataFile(string str, object info)
    {
        string _testFolderPath = path + "/car_run_data";
        if (!Directory.Exists(_testFolderPath))
        {
            Directory.CreateDirectory(_testFolderPath);
        }
        DirectoryInfo folder = new DirectoryInfo(_testFolderPath);
        FileInfo[] files = folder.GetFiles();
        // The current file count becomes the new file's number. With 4 files and str "run", the
        // name is "run4.txt".
        int fileNum = files.Length;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // In the editor dataPath is the project's Assets folder, where Unity pairs each file
            // with a .meta file, so halving gives the data-file count.
            fileNum /= 2;
        }
        string filename = str + fileNum + ".txt";

        // While isUseSerialize is true, no file is written.
        if (isUseSerialize)
        {
        }
        else
        {
            if (File.Exists(_testFolderPath + "/" + filename))
            {
                File.Delete(_testFolderPath + "/" + filename);
            }
            StreamWriter stream;
            FileInfo fileInfo = new FileInfo(_testFolderPath + "/" + filename);

            stream = fileInfo.CreateText();
            // WriteLine(object) writes info.ToString(), so info's string form is what lands in the
            // file.
            stream.WriteLine(info);
            stream.Close();
            stream.Dispose();
        }

    }
    /// <summary>
    /// 删除数据文件
    /// </summary>
    /// <param name="path1"></param>
    /// <param name="name"></param>
    public void DeleteFile(string path1, string name)
    {
        File.Delete(path1 + "//" + name);
    }
    /// <summary>
    /// 读取文件     
    /// </summary>
    /// <param name="path1">文件路径</param>
    /// <param name="name">读取的文件名</param>
    /// <returns></returns>
    public string LoadFile(string path1, string name)
    {
        FileInfo t = new FileInfo(path1 + "//" + name);
        // Returns the literal "error" for a missing file, which callers must compare against.
        if (!t.Exists)
        {
            return "error";
        }
        StreamReader sr = null;
        sr = File.OpenText(path1 + "//" + name);
        string str;
        // ReadToEnd on an open reader returns the whole remaining text and is never null, so this
        // loop runs once and str holds the full file.
        while ((str = sr.ReadToEnd()) != null)
        {
            break;
        }
        sr.Close();
        sr.Dispose();
        return str;
    }
    /// <summary>
    /// 生成一组不重复随机数
    /// </summary>
    /// <param name="min">最小值</param>
    /// <param name="max">最大值</param>
    /// <param name="n">随机数个数</param>
    /// <returns></returns>
    public int[] randomCommon(int min, int max, int n)
    {
        // Returns null when more distinct values are requested than the inclusive range holds. For
        // example, n=4 with min=1 and max=3 gives null.
        if (n > (max - min + 1) || max < min)
        {
            return null;
        }
        int[] result = new int[n];
        int count = 0;
        while (count < n)
        {
            // The integer Random.Range excludes its upper bound, so max+1 lets max itself be
            // drawn.
            int num = UnityEngine.Random.Range(min, max + 1);
            bool flag = true;
            for (int j = 0; j < count; j++)
            {
                if (num == result[j])
                {
                    flag = false;
                    break;
                }
            }
            // Duplicates are rejected and redrawn, so the loop keeps sampling until n distinct
            // values are found. With n equal to the range size, this can take many draws.
            if (flag)
            {
                result[count] = num;
                count++;
            }
        }
        return result;
    }

    /**
     * 加载玩家信息 
     * */
    public void LoadPlayerData()
    {
        //赛车信息
        TextAsset info = (TextAsset)Resources.Load("res_c/car_data_base/road_data_base", typeof(TextAsset));
        // Rows must end in "\r\n". A file with bare "\n" endings is read as one row.
        string[] mapArr = info.text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        List<car_data_point> list_car_run_info = new List<car_data_point>();
        List<WayPoint> road_info = new List<WayPoint>();
        for (int i = 0; i < mapArr.Length; i++)
        {
            string[] linedata = mapArr[i].Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
            car_data_point temp = new car_data_point();
            // Each row is "index&x&y&z". "3&1.5&0&-2" gives index 3 and position (1.5, 0, -2). The
            // index is parsed as a float and truncated.
            temp.index = (int)float.Parse(linedata[0]);
            temp.root_position_x = float.Parse(linedata[1]);
            temp.root_position_y = float.Parse(linedata[2]);
            temp.root_position_z = float.Parse(linedata[3]);
            list_car_run_info.Add(temp);

            //add artist methord
            WayPoint tempwp = new WayPoint();
            tempwp.index = (int)float.Parse(linedata[0]);
            tempwp.pos = new Vector3(float.Parse(linedata[1]), float.Parse(linedata[2]), float.Parse(linedata[3]));
            road_info.Add(tempwp);
        }

        car_info_base = list_car_run_info;
        // Replaces the list CheckWayPoint reads, so any racer's wpIndex must stay below the new
        // Count.
        RoadInfo.Instance.roadinfo = road_info;
    }

    //加载赛车数据
    public void LoadCarData()
    {
        LoadPlayerData();
    }


}
