/*
 * Holds one typed parameter read from XML. GetParameter reads a node's type, name and value
 * attributes and converts the value string according to the type string, recursing into child
 * elements for ParameterArray. SetValueByString applies the same conversions to a new string at
 * run time, and ToString turns the value back into text, formatting floats with the invariant
 * culture. The type string, not the resolved Type field, picks the conversion in all three.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using System.Collections.Generic;

namespace SyveRa
{
	public struct InstanceParameter
	{
		public Type type;
		public string typeString;
		public string name;
		public object value;
		public IPropertyContainer propContainer;

		public static InstanceParameter GetParameter (XElement node, IPropertyContainer propContainer)
		{
			InstanceParameter instanceParameter = new InstanceParameter ();

			instanceParameter.propContainer = propContainer;
			var typeString = node.Attribute ("type").Value; 
			instanceParameter.typeString = typeString;
			// Type.GetType returns null when no type with this name exists in the namespace.
			instanceParameter.type = Type.GetType (typeof(InstanceParameter).Namespace + "." + typeString);
		
			var nameNode = node.Attribute ("name");
			if (nameNode != null) {
				instanceParameter.name = nameNode.Value;	
			}
		
			// Without a value attribute the string stays null: float, int and bool then throw,
			// while string stores null.
			string value = null;
			var valueNode = node.Attribute ("value");
			if (valueNode != null) {
				value = valueNode.Value;	
			}
		
			// An unrecognised type string leaves value null.
			switch (typeString) {
				case "Vector2":
					instanceParameter.value = value.ParseVector2 ();
					break;
				case "Vector3":
					instanceParameter.value = value.ParseVector3 ();
					break;
				case "Vector4":
					instanceParameter.value = value.ParseVector4 ();
					break;
				case "Quaternion":
					// Three components are read as angles, with X as pitch, Y as yaw and Z as
					// roll. Any other count is parsed as a full quaternion.
					if (value.Split (',').Count () == 3) {
						Microsoft.Xna.Framework.Vector3 vector = value.ParseVector3 ();
						instanceParameter.value = Microsoft.Xna.Framework.Quaternion.CreateFromYawPitchRoll (vector.Y, vector.X, vector.Z);
					} else {
						instanceParameter.value = value.ParseQuaternion ();
					}
					break;
				case "float":
					instanceParameter.value = float.Parse (value, CultureInfo.InvariantCulture.NumberFormat);
					break;
				case "FloatArray":
					instanceParameter.value = ParseFloatArray (value);
					break;
				case "int":
					instanceParameter.value = int.Parse (value);
					break;
				case "bool":
					instanceParameter.value = bool.Parse (value);
					break;
				case "string":
					instanceParameter.value = value;
					break;
				case "Texture2D":
					instanceParameter.value = value;
					break;
				case "ParameterArray":
					ParameterArray parameterArray = new ParameterArray ();

					foreach (XElement parameterXml in node.Elements()) {
						parameterArray.List.Add (InstanceParameter.GetParameter (parameterXml, propContainer));
					}
				
					instanceParameter.value = parameterArray;
					break;
			}
		
			// Property keeps the raw string. Module and Modifier throw as soon as they are read.
			switch (typeString) {
				case "Property":
					instanceParameter.value = value;
					break;
				case "Module":
					throw new Exception ("module by name depricated");
				case "Modifier":
					throw new Exception ("modifier by name depricated");
			}
		
			return instanceParameter;
		}

		/// <summary>
		/// Returns true when parsing failed. Because this is a struct, a new value lands only in
		/// the copy the method is called on. Parsing happens before assignment, so on failure the
		/// old value stays.
		/// </summary>
		public bool SetValueByString (string value)
		{
			var parseError = false;

			try {
				switch (typeString) {
					case "Vector2":
						this.value = value.ParseVector2 ();
						break;
					case "Vector3":
						this.value = value.ParseVector3 ();
						break;
					case "Vector4":
						this.value = value.ParseVector4 ();
						break;
					case "Quaternion":
						if (value.Split (',').Count () == 3) {
							Microsoft.Xna.Framework.Vector3 vector = value.ParseVector3 ();
							this.value = Microsoft.Xna.Framework.Quaternion.CreateFromYawPitchRoll (vector.Y, vector.X, vector.Z);
						} else if (value.Split (',').Count () == 4) {
							this.value = value.ParseQuaternion ();
						} else {
							parseError = true;
						}
						break;
					case "float":
						this.value = float.Parse (value, CultureInfo.InvariantCulture.NumberFormat);
						break;
					case "FloatArray":
						this.value = ParseFloatArray (value);
						break;
					case "int":
						this.value = int.Parse (value);
						break;
					case "bool":
						this.value = bool.Parse (value);
						break;
					case "string":
						this.value = value;
						break;
					case "Texture2D":
						this.value = value;
						break;
				
					case "Property":
						// The stored string, not the argument, is pushed into the container
						// property with this parameter's name.
						if (propContainer != null) {
							propContainer.GetPropertyByName (name).SetValueByString ((string)this.value);
						}
						break;
				}
			} catch {
				parseError = true;
			}
		
			return parseError;
		}

		public static float[] ParseFloatArray (string valueString)
		{
			// The string is split on commas only. float.Parse accepts surrounding whitespace, so
			// "1, 2.5", as written by FloatArrayToString, parses back to [1, 2.5]. An empty string
			// yields one empty element and throws FormatException.
			string[] values = valueString.Split (',');

			int count = values.Count ();
			float[] parsedArray = new float[count];

			for (int i = 0; i < count; ++i) {
				parsedArray [i] = float.Parse (values [i], CultureInfo.InvariantCulture.NumberFormat);
			}
		
			return parsedArray;
		}

		public override string ToString ()
		{
			// Type strings not listed below return an empty string.
			string value = "";
		
			switch (typeString) {
				case "Vector2":
					value = ((Microsoft.Xna.Framework.Vector2)this.value).ToStringIC ();
					break;
				case "Vector3":
					value = ((Microsoft.Xna.Framework.Vector3)this.value).ToStringIC ();
					break;
				case "Vector4":
					value = ((Microsoft.Xna.Framework.Vector4)this.value).ToStringIC ();
					break;
				case "Quaternion":
					value = ((Microsoft.Xna.Framework.Quaternion)this.value).ToStringIC ();
					break;
				case "float":
					value = ((float)this.value).ToString (CultureInfo.InvariantCulture.NumberFormat);
					break;
				case "FloatArray":
					float[] floatValues = (float[])this.value;
					value = FloatArrayToString (floatValues);
					break;
				case "int":
				case "bool":
				case "string":
				case "Texture2D":
					value = this.value.ToString ();
					break;
			
				case "Property":
					value = (string)this.value;
					break;
				case "Module":
					value = ((Module)this.value).Name;
					break;
				case "Modifier":
					value = ((Modifier)this.value).Name;
					break;
			
				case "ParameterArray":
					ParameterArray pArray = (ParameterArray)this.value;
				
					// Each nested parameter is written on its own line, followed by a newline.
					foreach (InstanceParameter param in pArray.List) {
						value += param.ToString () + Environment.NewLine;
					}
				
					break;
			}
	
			return value;
		}

		public static string FloatArrayToString (float[] floatValues)
		{
			string value = "";
			int count = floatValues.Count ();
		
			for (int i = 0; i < count; ++i) {
				if (i != 0) {
					value += ", ";
				}
			
				value += floatValues [i].ToStringIC ();
			}
		
			return value;
		}
	}
}
