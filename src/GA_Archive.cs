/*
 * Keeps analytics records on disk and returns them later, one line per record in a file under
 * Application.persistentDataPath. ArchiveData appends a record only while the file stays within
 * GA.SettingsGA.ArchiveMaxFileSize. GetArchivedData reads every line, rebuilds a GA_Submit.Item
 * for each object in the line's JSON array, and then deletes the file.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GA_Archive
{
    public string FILE_NAME = "GA_archive";

    public void ArchiveData(string json, GA_Submit.CategoryType serviceType)
    {
        StreamWriter sw = null;
        string path = Application.persistentDataPath + "/" + FILE_NAME;

        if (File.Exists(path))
        {
            //check file size
            FileInfo info = new FileInfo(path);
            // Size is counted as the UTF-16 byte count of the JSON. A record that would pass the
            // limit is dropped, since sw stays null: with a limit of 1000, a 900-byte file and 60
            // characters of JSON (120 bytes), 1020 > 1000 and nothing is written.
            if ((info.Length + Encoding.Unicode.GetByteCount(json)) <= GA.SettingsGA.ArchiveMaxFileSize)
                sw = File.AppendText(path);//append to file
        }
        else if (Encoding.Unicode.GetByteCount(json) <= GA.SettingsGA.ArchiveMaxFileSize)
        {
            sw = File.CreateText(path);//create a new file
        }

        if (sw != null)
        {
            // The record is the category name, one space, then the JSON. GetArchivedData splits on
            // that first space.
            sw.WriteLine(serviceType.ToString() + " " + json);
            sw.Close();
        }
    }

    public List<GA_Submit.Item> GetArchivedData()
    {
        List<GA_Submit.Item> itemList = new List<GA_Submit.Item>();
        StreamReader sr = null;
        string path = Application.persistentDataPath + "/" + FILE_NAME;

        if (File.Exists(path))
        {
            sr = File.OpenText(path);
        }


        if (sr != null)
        {
            string line = null;

            while ((line = sr.ReadLine()) != null)
            {
                string[] data = line.Split(new char[] { ' ' });
                // A line with no space gives a single element and is skipped.
                if (data.Length >= 2)
                {
                    string typeString = data[0];
                    // Everything after the first space is kept, so spaces inside the JSON survive.
                    // "GA_User [{"a": 1}]" gives type "GA_User" and JSON "[{"a": 1}]".
                    string parsJson = line.Substring(data[0].Length + 1);
                    bool containsType = false;
                    GA_Submit.CategoryType categoryType = GA_Submit.CategoryType.GA_User;
                    
                    foreach (KeyValuePair<GA_Submit.CategoryType, string> pair in GA_Submit.Categories)
                    {
                        // The type must match an enum name among the keys of GA_Submit.Categories.
                        // Lines with an unmatched type are skipped.
                        if (pair.Key.ToString().Equals(typeString))
                        {
                            categoryType = pair.Key;
                            containsType = true;
                        }
                    }

                    if (containsType)
                    {
                        // Each line's JSON must be an array of objects. Every object becomes one
                        // item.
                        // A line that is not such an array, as after an interrupted write, gives no
                        // items.
                        ArrayList pars = GA_MiniJSON.JsonDecode(parsJson) as ArrayList ?? new ArrayList();
                        foreach (Hashtable pHash in pars)
                        {
                            GA_Submit.Item item = new GA_Submit.Item();
                            item.Type = categoryType;
                            item.Parameters = pHash;
                            // AddTime is the time of reading, not the time the record was
                            // archived.
                            item.AddTime = Time.time;

                            itemList.Add(item);
                        }
                    }
                }
            }

            sr.Close();
            // Deleting the file means each record is returned once. Skipped lines are lost with
            // it.
            File.Delete(path);
        }


        return itemList;
    }
}
