/*
 * Makes a name unused among a dictionary's keys by appending 0, 1, 2 and so on: with "a" and "a0"
 * taken, "a" yields "a1".
 */
using System;
using System.Linq;
using System.Collections.Generic;
namespace SyveRa
{

  public class UniqueStringBuilder
  {
    public static  string GetUniqueKey<T>(Dictionary<string, T>.KeyCollection keys, string name)
    {
      if (keys.Count == 0)
      {
        return name;
      }
      int index = 0;
      string basename = name;
      while (keys.Contains(name))
      {
        name = basename + index.ToString();
        index++;
      }

      return name;
    }


  }
}
