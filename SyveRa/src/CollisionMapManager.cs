/*
 * Keeps one set of named collision maps, each a width by height grid of bits. It moves that set
 * between three forms: a binary content file, an XML file and generated C# source. Lookups strip
 * any directory from the requested name before matching map names. The XML form stores each
 * BitArray as an int array, so SaveMapList packs bits into ints and LoadXmlCollisionMap unpacks
 * them; the generated source instead writes out every bit as a literal.
 */
using System;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using System.Xml;
using System.Xml.Serialization;

namespace SyveRa
{

  public class CollisionMapManager : ICollisionMapManager
  {
    private SaveCollisionMapStruct m_collisionMaps;

    public void SetMaps(SaveCollisionMapStruct collisionMaps)
    {
      m_collisionMaps = collisionMaps;
    }

    public void LoadCollsionMaps(string filename)
    {
      filename = "Content/" + filename;
      // FileToObject returns null when reading or deserializing fails, so a missing file shows up
      // here at the cast or at a later lookup.
      m_collisionMaps = (SaveCollisionMapStruct)ContentLoader.FileToObject(filename);
    }

    public bool ExistsMap(string name)
    {
      // Only the file name part is compared, so "maps/level1" and "level1" find the same map.
      name = System.IO.Path.GetFileName(name);
      return (m_collisionMaps.MapList.Exists((map) => (map.Name == name)));
      
    }
    public CollisionMapStruct GetCollisionMap(string name)
    {
      name = System.IO.Path.GetFileName(name);
      // First throws if no map has this name; ExistsMap lets callers test beforehand.
      return (m_collisionMaps.MapList.First((map) => (map.Name == name)));
    }

    /// <summary>
    /// This method is used to write the xml and cs files
    /// </summary>
    /// <param name="originalMapList">the object that should be saved</param>
    /// <param name="filename">the filename of the output xml file</param>
    public static void SaveMapList(SaveCollisionMapStruct originalMapList, string filename)
    {
      // for the XML serialization we need to create a class that has an array instead of an BitArray
      XmlSerializeSaveCollisionMapStruct mapList;
      mapList.MapList = new List<XmlSerializeCollisionMapStruct>();

      // first copy the data
      foreach(CollisionMapStruct originalMap in originalMapList.MapList)
      {
        XmlSerializeCollisionMapStruct serializeMapStruct = new XmlSerializeCollisionMapStruct();

        serializeMapStruct.Height = originalMap.Height;
        serializeMapStruct.Width = originalMap.Width;
        serializeMapStruct.Name = originalMap.Name;

        // One int holds 32 bits, so the size rounds up: a 10 by 10 map has 100 bits and needs
        // ceil(3.125) = 4 ints.
        int size = (int)(Math.Ceiling(serializeMapStruct.Height * serializeMapStruct.Width / 32f));
        serializeMapStruct.Map = new int [size];

        // BitArray.CopyTo packs the bits into the ints, 32 per element, so the BitArray may hold
        // no more bits than the array can take.
        originalMap.Map.CopyTo(serializeMapStruct.Map, 0);

        mapList.MapList.Add(serializeMapStruct);
      }

      // now write the xml file
      FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
      {
          XmlWriterSettings settings = new XmlWriterSettings();
          settings.Indent = true;
          settings.IndentChars = ("\t");

          XmlSerializer mySerializer = new XmlSerializer(typeof(XmlSerializeSaveCollisionMapStruct));
          using (XmlWriter writer = XmlWriter.Create(fs, settings))
          {
            mySerializer.Serialize(writer, mapList);
          }
          fs.Close();
      }
    }

    public void LoadXmlCollisionMap(string filename)
    {
      // first remove the extension of the filename and replace it with xml
      filename = Path.ChangeExtension(filename, "xml");


      XDocument xmlFile = XDocument.Load(filename);

      System.Xml.Serialization.XmlSerializer mapSerializer = new System.Xml.Serialization.XmlSerializer(typeof(XmlSerializeSaveCollisionMapStruct));
      XmlSerializeSaveCollisionMapStruct serializeMapList = (XmlSerializeSaveCollisionMapStruct)mapSerializer.Deserialize(xmlFile.CreateReader());

      // The loaded list replaces any maps held before; nothing is merged.
      m_collisionMaps = new SaveCollisionMapStruct();
      m_collisionMaps.MapList = new List<CollisionMapStruct>();

      foreach(XmlSerializeCollisionMapStruct serializeMap in serializeMapList.MapList)
      {
        CollisionMapStruct map = new CollisionMapStruct();
        map.Height = serializeMap.Height;
        map.Width = serializeMap.Width;
        map.Name = serializeMap.Name;
        // A BitArray built from ints has 32 bits per int, so a 100-bit map comes back with 128
        // bits; Width and Height still mark the part in use.
        map.Map = new BitArray(serializeMap.Map);

        m_collisionMaps.MapList.Add(map);
      }
    }

    public static void CreateCollisionMapDataSourceFile(SaveCollisionMapStruct mapList, string classFileName)
    {

      FileStream str = new FileStream(classFileName, FileMode.Create, FileAccess.Write);
      StreamWriter writer = new StreamWriter(str);

      // Writes source for a class whose static CreateData method rebuilds the same map list in
      // code, so the maps can be built without reading a file.
      writer.Write
          (
"\r\nusing System;\r\nusing System.Collections;\r\nusing System.Collections.Generic;\r\nusing System.Linq;\r\nusing Microsoft.Xna.Framework;\r\nusing SyveRa;\r\n\r\n\r\nnamespace LorraDor\r\n{\r\n    public class CollisionMapData\r\n    {\r\n\r\n        static public SaveCollisionMapStruct CreateData()\r\n        {\r\n            SaveCollisionMapStruct m_collisionMaps = new SaveCollisionMapStruct();\r\n            m_collisionMaps.MapList = new List<CollisionMapStruct>();\r\n            CollisionMapStruct map;\r\n");

      foreach (CollisionMapStruct originalMap in mapList.MapList)
      {
      writer.Write(
"\r\n                map = new CollisionMapStruct();\r\n                map.Height = " + originalMap.Height.ToString() + ";\r\n                map.Width = " + originalMap.Width.ToString() + ";\r\n                map.Name = \"" + originalMap.Name + "\";\r\n                map.Map = new BitArray ( new bool[] {\r\n");

        int sizeValues = originalMap.Height * originalMap.Width;
        for (int i = 0; i < sizeValues; i++)
        {
          if (i != 0)
          {
            writer.Write(",");
          }
          // Bits are written in index order from 0 to Height*Width-1, separated by commas, each
          // through ToCode; any bits past that count are not written.
          writer.Write(originalMap.Map[i].ToCode());
        }
        writer.Write("});");
        
        writer.Write(
"\r\n                m_collisionMaps.MapList.Add(map);\r\n");
      }

      writer.Write(
"\r\n            return m_collisionMaps;\r\n        }\r\n    }\r\n}\r\n");

      writer.Close();
      str.Close();
    }

  }
}
