// Stand-in for the Unity engine's Resources, reading the Resources/ folder copied beside the build.
// - A data file (name.xml) loads as a TextAsset.
// - A view (name.prefab) loads as a GameObject asset, to be copied with Instantiate. Its plain
//   format is XML: one <GameObject> element per object, with the attributes name, active
//   (true/false), tag, layer (name or number; a child takes its parent's unless it gives one),
//   position, rotation (Euler degrees) and scale ("x,y,z", local). Inside it, one element per component, named after its type (for example
//   <BoxCollider size="200,80,1"/> or <UILabel text="EMPTY"/>), whose attributes set the
//   component's public (or [SerializeField]) fields and properties ("field.member" for a member of
//   a [Serializable] field): numbers, true/false, enum
//   names, "x,y[,z]" vectors, "r,g,b,a" colours, comma-separated arrays, a Resources path for an
//   asset (texture, material, clip), and for a reference to an object of the same view its path
//   from the view's root ("." for the root itself, or "Icons/2"), giving the GameObject or its
//   component of the field's type. A list of delegates, such as a button's onClick, is written
//   "Component.method" (several joined by ';'): the target is the nearest component of that type
//   on the object or its parents, else anywhere in the view. Child objects follow as nested
//   <GameObject> elements.
// - Anything else (models without a view, materials, clips, textures, animator controllers) is a
//   blank placeholder named after its path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>The folder read: Resources beside the build output.</summary>
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object found;
			if (cache.TryGetValue(key, out found) && found) return found;
			found = LoadUncached(path, type);
			cache[key] = found;
			return found;
		}

		static Object LoadUncached(string path, Type type)
		{
			string basePath = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar));
			if ((type == typeof(GameObject) || type == typeof(Object)) && File.Exists(basePath + ".prefab"))
				return ViewLoader.Load(basePath + ".prefab");
			if ((type == typeof(TextAsset) || type == typeof(Object)) && File.Exists(basePath + ".xml"))
				return new TextAsset(File.ReadAllText(basePath + ".xml")) { name = Path.GetFileName(path) };
			return Placeholder(path, type);
		}

		/// <summary>A blank asset of that type, named after its path.</summary>
		static Object Placeholder(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject)) return new GameObject(name, true);
			if (type == typeof(TextAsset)) return null;
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	/// <summary>Reads a view file (see the top of this file) into a GameObject asset.</summary>
	internal static class ViewLoader
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static GameObject Load(string file)
		{
			var doc = new XmlDocument();
			doc.Load(file);
			var fixups = new List<Action>();
			GameObject root = null;
			root = Build(doc.DocumentElement, null, () => root, fixups);
			foreach (Action a in fixups) a();
			return root;
		}

		static GameObject Build(XmlElement e, Transform parent, Func<GameObject> root, List<Action> fixups)
		{
			if (e.Name != "GameObject") throw new FormatException("Expected <GameObject>, found <" + e.Name + ">");
			var go = new GameObject(e.GetAttribute("name"), true);
			if (parent != null) { go.transform.SetParentRaw(parent); go.layer = parent.gameObject.layer; }
			if (e.HasAttribute("active")) go.SetActiveSilently(bool.Parse(e.GetAttribute("active")));
			if (e.HasAttribute("tag")) go.tag = e.GetAttribute("tag");
			if (e.HasAttribute("layer"))
			{
				string l = e.GetAttribute("layer");
				int n;
				go.layer = int.TryParse(l, out n) ? n : LayerMask.NameToLayer(l);
			}
			if (e.HasAttribute("position")) go.transform.localPosition = (Vector3)Parse(typeof(Vector3), e.GetAttribute("position"));
			if (e.HasAttribute("rotation")) go.transform.localEulerAngles = (Vector3)Parse(typeof(Vector3), e.GetAttribute("rotation"));
			if (e.HasAttribute("scale")) go.transform.localScale = (Vector3)Parse(typeof(Vector3), e.GetAttribute("scale"));
			foreach (XmlElement child in e.ChildNodes.OfType<XmlElement>())
			{
				if (child.Name == "GameObject") { Build(child, go.transform, root, fixups); continue; }
				Type componentType = FindType(child.Name);
				Component c = componentType == typeof(Transform) ? go.transform : go.AddComponent(componentType);
				foreach (XmlAttribute a in child.Attributes) SetMember(c, a.Name, a.Value, root, fixups);
			}
			return go;
		}

		static Type FindType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			t = AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException ex) { return ex.Types.Where(x => x != null).ToArray(); } })
				.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
			if (t == null) throw new FormatException("No component type named " + name);
			types[name] = t;
			return t;
		}

		static void SetMember(Component c, string member, string value, Func<GameObject> root, List<Action> fixups)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			object owner = c;
			int dot = member.IndexOf('.');
			if (dot > 0)
			{
				owner = c.GetType().GetField(member.Substring(0, dot), flags).GetValue(c);
				member = member.Substring(dot + 1);
			}
			FieldInfo f = null;
			PropertyInfo p = null;
			for (Type t = owner.GetType(); t != null && f == null && p == null; t = t.BaseType)
			{
				f = t.GetField(member, flags | BindingFlags.DeclaredOnly);
				if (f == null) p = t.GetProperty(member, flags | BindingFlags.DeclaredOnly);
			}
			if (f == null && (p == null || !p.CanWrite)) throw new FormatException(owner.GetType().Name + " has no member " + member);
			Type type = f != null ? f.FieldType : p.PropertyType;
			Action<object> set = v => { if (f != null) f.SetValue(owner, v); else p.SetValue(owner, v); };

			if (typeof(Object).IsAssignableFrom(type) && !IsAsset(type))
			{
				fixups.Add(() => set(Reference(root(), value, type)));
				return;
			}
			Type element = type.IsGenericType && typeof(IList).IsAssignableFrom(type) ? type.GetGenericArguments()[0] : null;
			ConstructorInfo delegateCtor = element == null ? null : element.GetConstructor(new[] { typeof(MonoBehaviour), typeof(string) });
			if (delegateCtor != null)
			{
				fixups.Add(() =>
				{
					IList list = (IList)(f != null ? f.GetValue(owner) : p.GetValue(owner)) ?? (IList)Activator.CreateInstance(type);
					foreach (string entry in value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
					{
						int dot = entry.LastIndexOf('.');
						Type targetType = FindType(entry.Substring(0, dot).Trim());
						Component target = c.gameObject.GetComponentInParent(targetType) ?? FindInView(root(), targetType);
						if (target == null) throw new FormatException("No " + targetType.Name + " in the view for " + entry);
						list.Add(delegateCtor.Invoke(new object[] { target, entry.Substring(dot + 1).Trim() }));
					}
					set(list);
				});
				return;
			}
			set(Parse(type, value));
		}

		static bool IsAsset(Type t) { return !typeof(GameObject).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t); }

		static Component FindInView(GameObject root, Type type)
		{
			var all = new List<GameObject>();
			root.CollectHierarchy(all);
			return all.Select(g => g.GetComponent(type)).FirstOrDefault(x => x != null);
		}

		static Object Reference(GameObject root, string path, Type type)
		{
			Transform t = path == "." ? root.transform : root.transform.Find(path);
			if (t == null) throw new FormatException("No object " + path + " in view " + root.name);
			if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
			if (type == typeof(Transform)) return t;
			return t.gameObject.GetComponent(type);
		}

		internal static object Parse(Type type, string value)
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (type == typeof(string)) return value;
			if (type == typeof(int)) return int.Parse(value, inv);
			if (type == typeof(float)) return float.Parse(value, inv);
			if (type == typeof(double)) return double.Parse(value, inv);
			if (type == typeof(bool)) return bool.Parse(value);
			if (type.IsEnum) return Enum.Parse(type, value);
			if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(value, type);
			float[] n = type.IsArray ? null : value.Split(',').Select(x => float.Parse(x.Trim(), inv)).ToArray();
			if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
			if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
			if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
			if (type.IsArray)
			{
				string[] parts = value.Length == 0 ? new string[0] : value.Split(',');
				Array a = Array.CreateInstance(type.GetElementType(), parts.Length);
				for (int i = 0; i < parts.Length; i++) a.SetValue(Parse(type.GetElementType(), parts[i].Trim()), i);
				return a;
			}
			throw new FormatException("Can't read a " + type.Name + " from a view");
		}
	}
}
