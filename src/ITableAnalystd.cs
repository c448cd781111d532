/*
 * Parses table text into a title row and content rows, and converts content strings into lists,
 * arrays or objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public interface ITableAnalystd
{
    void InitTable(string content);

    string[] GetTableTitle();
    List<string[]> GetTableContent();

    object Convert2List(Type type, string content);
    T[] Convert2Array<T>(string content);
    object Convert2Object(Type type, string content);

}
