/*
 * Plain data record: a name, an age and an integer list.
 */
using System.Collections.Generic;
using UnityEngine;

internal class User1
{
	public string name;
	public int age;
	public List<int> arrays;
}
