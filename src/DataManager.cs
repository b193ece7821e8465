/*
 * Builds DataModel objects from comma-separated text assets at "Datas/<type name>". LoadData turns
 * a file into rows keyed by their first cell, with each row mapping a header title to its cell.
 * Both CreateData overloads fill every public property of a new T from the cell whose title equals
 * the property name, so each property needs a matching column. One overload appends the models to
 * a list, and the other keys them by the row's first cell.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class DataManager : MonoSingleton<DataManager> {
    public DataManager() {
    }

    private void Awake() {
    }

    public void CreateData<T>(List<T> list) where T : DataModel {
        string name = typeof(T).Name;

        Dictionary<string, Dictionary<string, string>> dic = LoadData(name);

        foreach (Dictionary<string, string> d in dic.Values) {
            T model = Activator.CreateInstance(typeof(T)) as T;

            PropertyInfo[] pro = typeof(T).GetProperties();

            foreach (PropertyInfo p in pro) {
                // Convert.ChangeType turns the text into the property's type, e.g. a cell "10"
                // under "Hp" sets an int property Hp to 10.
                p.SetValue(model, Convert.ChangeType(d[p.Name], p.PropertyType), null);
            }
            list.Add(model);
        }
    }

    public void CreateData<T>(Dictionary<string, T> dic) where T : DataModel {
        string name = typeof(T).Name;

        Dictionary<string, Dictionary<string, string>> data = LoadData(name);

        foreach (KeyValuePair<string, Dictionary<string, string>> pair in data) {
            T model = Activator.CreateInstance(typeof(T)) as T;

            PropertyInfo[] pro = typeof(T).GetProperties();

            foreach (PropertyInfo p in pro) {
                p.SetValue(model, Convert.ChangeType(pair.Value[p.Name], p.PropertyType), null);
            }
            dic.Add(pair.Key, model);
        }
    }

    public Dictionary<string, Dictionary<string, string>> LoadData(string name) {
        Dictionary<string, Dictionary<string, string>> dic = new Dictionary<string, Dictionary<string, string>>();

        string str = Resources.Load<TextAsset>("Datas/" + name).text;

        // Removing carriage returns makes Windows line endings split the same way as "\n" alone.
        str = str.Replace("\r", string.Empty);

        string[] strs = str.Split('\n');

        string[] titles = strs[0].Split(',');

        for (int i = 1; i < strs.Length; i++) {
            // Skips blank lines, such as the empty entry left after a trailing newline.
            if (string.IsNullOrEmpty(strs[i])) {
                continue;
            }

            string[] info = strs[i].Split(',');
            // The first cell is the row's key, and a repeated first cell makes Add throw.
            dic.Add(info[0], new Dictionary<string, string>());
            for (int j = 0; j < info.Length; j++) {
                // Cells are paired with titles by position, so a row needs no more cells than the
                // header has.
                dic[info[0]].Add(titles[j], info[j]);
            }
        }

        return dic;
    }
}
