// Stand-in for the Unity engine: its serializer, as the scripts see it (which fields are serialized,
// Instantiate's copy of an object tree, default values, placeholders for missing art, assets from JSON).
// Placeholders: a serialized reference the host left null gets what EngineHost.FieldValue gives (the host's inspector
// value), else a script reference back to a script of an owner above (a child's link to its manager) is that owner,
// else a blank placeholder (a child of its owner, or an asset of its own for a "...prefab..." field); nested
// [Serializable] objects are filled the same way. See GameObject.cs for what a placeholder answers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;

namespace UnityEngine
{
	internal static class Serializer
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static Assembly Engine_ { get { return typeof(Object).Assembly; } }

		internal class RefEq : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsElement(t.GetGenericArguments()[0]);
			if (t.Assembly == Engine_) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
			if ((t.Namespace ?? "").StartsWith("System") || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}
		static bool IsElement(Type e)
		{
			return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e);
		}
		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType);
		}
		// Serialized fields of the script's own classes (not the engine's bases), most derived first.
		static Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> l;
			if (s_fields.TryGetValue(type, out l)) return l;
			l = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t.Assembly != Engine_; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields)) if (IsSerialized(f)) l.Add(f);
			return s_fields[type] = l;
		}
		// The fields Instantiate copies: the serialized ones of scripts, all of the engine's own components.
		static Dictionary<Type, List<FieldInfo>> s_copied = new Dictionary<Type, List<FieldInfo>>();
		static List<FieldInfo> CopiedFields(Type type)
		{
			List<FieldInfo> l;
			if (s_copied.TryGetValue(type, out l)) return l;
			l = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (!f.IsStatic && !f.IsLiteral && (t.Assembly == Engine_ || IsSerialized(f))) l.Add(f);
			return s_copied[type] = l;
		}
		static object NewInstance(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return FormatterServices.GetUninitializedObject(t); }
		}

		// ---- Unity's defaults for serialized fields: "" for strings, empty arrays and lists, new [Serializable] objects ----
		internal static void FillDefaults(object target) { FillDefaults(target, 0); }
		static void FillDefaults(object target, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				// A [Serializable] struct of the scripts: its fields get the defaults in a boxed copy stored back.
				Type st = f.FieldType;
				if (st.IsValueType && !st.IsPrimitive && !st.IsEnum && st.Assembly != Engine_) { object s = f.GetValue(target); FillDefaults(s, depth + 1); f.SetValue(target, s); continue; }
				if (f.GetValue(target) != null) continue;
				object v = DefaultValue(f.FieldType, depth);
				if (v != null) f.SetValue(target, v);
			}
		}
		static object DefaultValue(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType) return Activator.CreateInstance(t);
			if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || depth >= 7) return null;
			object o;
			try { o = NewInstance(t); }
			catch (Exception e) { Debug.LogException(e); return null; }
			FillDefaults(o, depth + 1);
			return o;
		}

		// ---- blank placeholders for the serialized references of objects the host builds ----
		internal static int s_placeholderBudget;
		internal static void FillPlaceholders(object target, GameObject owner, int depth) { FillPlaceholders(target, owner, depth, 0); }
		static void FillPlaceholders(object target, GameObject owner, int depth, int nest)
		{
			if (depth >= EngineHost.PlaceholderDepth) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(target);
				// An array or list the host lays out with some elements (EngineHost.ListSize): blank elements, filled too.
				if (v is IList && ((IList)v).Count == 0 && EngineHost.ListSize != null)
				{
					int n = EngineHost.ListSize(f);
					if (n > 0 && nest < 7) f.SetValue(target, Elements(f, n, owner, depth, nest));
					continue;
				}
				// A nested [Serializable] object (inline in Unity's data) gets its placeholders too.
				if (v != null && !(v is Object) && !(v is string) && !(v is IList) && !t.IsValueType) { if (nest < 7) FillPlaceholders(v, owner, depth, nest + 1); continue; }
				// A [Serializable] struct of the scripts: filled as a boxed copy and stored back.
				if (t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Assembly != Engine_) { if (nest < 7) { FillPlaceholders(v, owner, depth, nest + 1); f.SetValue(target, v); } continue; }
				if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract || v as Object != null) continue;
				if (s_placeholderBudget-- <= 0) return;
				// A "...prefab..." field holds an asset of its own; another is a child of its owner (in a prefab too).
				bool prefab = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || owner == null;
				Object set = EngineHost.FieldValue != null ? EngineHost.FieldValue(f) : null;
				if (set is Component && t == typeof(GameObject)) set = ((Component)set).gameObject;
				else if (set is GameObject && t != typeof(GameObject)) set = ((GameObject)set).GetComponent(t);
				if (set != null && t.IsInstanceOfType(set)) { f.SetValue(target, set); continue; }
				// A script reference back to a script of an owner above (a child's link to its manager) is that owner.
				Component up = typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsInstanceOfType(target) ? Above(owner, t) : null;
				if (up != null) { f.SetValue(target, up); continue; }
				// The host may lay the object out some groups below the owner (the code reaches it or its group through parents).
				GameObject parent = prefab ? null : owner;
				for (int g = prefab || EngineHost.GroupDepth == null ? 0 : EngineHost.GroupDepth(f); g > 0; g--)
					parent = (GameObject)Placeholder(typeof(GameObject), Clean(f.Name) + "Group", parent, owner.m_isAsset, depth + 1);
				try { f.SetValue(target, Placeholder(t, Clean(f.Name), parent, prefab || owner.m_isAsset, depth + 1)); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
		static IList Elements(FieldInfo f, int n, GameObject owner, int depth, int nest)
		{
			Type t = f.FieldType, e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
			bool prefab = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || owner == null;
			IList l = t.IsArray ? (IList)Array.CreateInstance(e, n) : (IList)Activator.CreateInstance(t);
			for (int i = 0; i < n; i++)
			{
				object x;
				if (typeof(Object).IsAssignableFrom(e)) x = Placeholder(e, Clean(f.Name) + i, prefab ? null : owner, prefab || owner.m_isAsset, depth + 1);
				else { x = NewInstance(e); FillDefaults(x); FillPlaceholders(x, owner, depth, nest + 1); }
				if (t.IsArray) l[i] = x; else l.Add(x);
			}
			return l;
		}
		static Component Above(GameObject go, Type t)
		{
			// A blank answered on the object itself is no layout: its other reference fields are children of their own.
			for (Transform p = go != null ? go.m_transform : null; p != null; p = p.m_parent)
				foreach (Component c in p.m_gameObject.m_components) if (t.IsInstanceOfType(c) && !c.m_destroyed && !(c.m_answered && p == go.m_transform)) return c;
			return null;
		}
		static string Clean(string n) { return n.StartsWith("m_") ? n.Substring(2) : n.TrimStart('_'); }

		internal static Object Placeholder(Type t, string name, GameObject parent, bool asset, int depth)
		{
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				if (asset) Engine.s_assetScope++;
				GameObject go;
				try { go = new GameObject(name); }
				finally { if (asset) Engine.s_assetScope--; }
				go.m_placeholder = true;
				if (parent != null) go.transform.SetParent(parent.transform, false);
				if (t == typeof(GameObject)) return go;
				Component c = go.AddComponentQuiet(t);
				foreach (Component each in go.m_components.ToArray()) FillPlaceholders(each, go, depth);
				if (EngineHost.Made != null) EngineHost.Made(c);
				if (!asset) Engine.RefreshTree(go);
				return c;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(t))
			{
				ScriptableObject so = ScriptableObject.CreateInstance(t);
				so.name = name;
				FillPlaceholders(so, null, depth);
				return so;
			}
			return Blank(t, name);
		}

		// A blank object of an engine asset type (texture, clip, material...): missing art.
		internal static Object Blank(Type t, string name)
		{
			if (t == typeof(Object)) t = typeof(GameObject);
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || typeof(ScriptableObject).IsAssignableFrom(t))
				return Placeholder(t, name, null, true, EngineHost.PlaceholderDepth);
			Object o = (Object)NewInstance(t);
			o.name = name;
			return o;
		}

		// ---- Instantiate ----
		internal static Object Instantiate(Object original, bool hasPose, Vector3 pos, Quaternion rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefEq());
			if (original is GameObject || original is Component)
			{
				GameObject src = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
				GameObject clone = CloneTree(src, null, map);
				foreach (KeyValuePair<Object, Object> p in new List<KeyValuePair<Object, Object>>(map))
					if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map, 0);
				clone.m_name = src.m_name + "(Clone)";
				clone.transform.position = hasPose ? pos : src.transform.position;
				clone.transform.rotation = hasPose ? rot : src.transform.rotation;
				clone.m_activeSelf = src.m_activeSelf;
				Engine.RefreshTree(clone);
				return map[original];
			}
			Object o = (Object)NewInstance(original.GetType());
			map[original] = o;
			CopyFields(original, o, map, 0);
			o.m_name = original.m_name + "(Clone)";
			if (o is ScriptableObject) { Engine.Send(o, "Awake"); Engine.Send(o, "OnEnable"); }
			return o;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.m_name);
			g.m_placeholder = src.m_placeholder;
			g.m_activeSelf = parent != null && src.m_activeSelf;
			g.layer = src.layer;
			g.tag = src.tag;
			g.m_transform.CopyPose(src.m_transform);
			map[src] = g;
			map[src.m_transform] = g.m_transform;
			if (parent != null) { g.m_transform.m_parent = parent; parent.m_children.Add(g.m_transform); }
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n = (Component)NewInstance(c.GetType());
				n.m_gameObject = g;
				if (c is Behaviour) ((Behaviour)n).m_enabled = ((Behaviour)c).m_enabled;
				g.m_components.Add(n);
				Engine.Register(n);
				map[c] = n;
			}
			foreach (Transform t in src.m_transform.m_children) CloneTree(t.m_gameObject, g.m_transform, map);
			return g;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in CopiedFields(src.GetType()))
			{
				object v = f.GetValue(src);
				if (f.DeclaringType.Assembly == Engine_) f.SetValue(dst, v is Object ? Remap((Object)v, map) : v);
				else f.SetValue(dst, CopyValue(v, map, depth));
			}
			if (dst is Object) ((Object)dst).OnCloned();
		}

		static Object Remap(Object o, Dictionary<Object, Object> map) { Object n; return map.TryGetValue(o, out n) ? n : o; }

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// A [Serializable] struct of the game is copied field by field (its references remapped to the copy), as Unity does.
			if (v == null || v is string || (v.GetType().IsValueType && (v.GetType().IsPrimitive || v.GetType().IsEnum || v.GetType().Assembly == Engine_))) return v;
			if (v is Object) return Remap((Object)v, map);
			if (v is Array)
			{
				Array a = (Array)v, n = Array.CreateInstance(v.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (v is IList)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth));
				return n;
			}
			if (depth > 7 || !IsSerializableType(v.GetType())) return v;
			object o = NewInstance(v.GetType());
			CopyFields(v, o, map, depth + 1);
			return o;
		}

		// ---- assets from JSON (the asset bundle format), as Unity deserializes an asset ----
		internal static Object FromJson(object json, Type type, string name)
		{
			if (type == typeof(TextAsset) || (type == typeof(Object) && json is string))
			{
				TextAsset ta = new TextAsset();
				ta.m_text = json as string ?? (json == null ? "" : Json.Write(json));
				ta.name = name;
				return ta;
			}
			Dictionary<string, object> d = json as Dictionary<string, object>;
			if (d != null && (d.ContainsKey("components") || d.ContainsKey("children")) && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
				return PrefabFromJson(d, type, name);
			if (d != null && typeof(ScriptableObject).IsAssignableFrom(type))
			{
				// As Unity: the asset's data is in before its Awake and OnEnable.
				ScriptableObject so = (ScriptableObject)NewInstance(type);
				so.m_name = name;
				FillDefaults(so);
				Populate(so, d);
				Engine.Send(so, "Awake");
				Engine.Send(so, "OnEnable");
				return so;
			}
			Object o = Blank(type, name);
			Object target = o;
			if (d != null) Populate(target, d);
			return o;
		}

		// A GameObject asset that names what its prefab holds: {"components": {"<script or engine class>": {fields}},
		// "children": {"<name>": {the same}}}. Blank art otherwise (a placeholder). In its fields a string in a
		// GameObject/Component field is the path of an object of the same prefab ("" the root, "Body/Head").
		static GameObject s_prefabRoot;
		static Object PrefabFromJson(Dictionary<string, object> json, Type type, string name)
		{
			List<KeyValuePair<Component, Dictionary<string, object>>> fields = new List<KeyValuePair<Component, Dictionary<string, object>>>();
			GameObject outer = s_prefabRoot;
			Engine.s_assetScope++;
			try
			{
				GameObject root = s_prefabRoot = PrefabNode(json, name, null, fields);
				foreach (KeyValuePair<Component, Dictionary<string, object>> f in fields) Populate(f.Key, f.Value);
				foreach (KeyValuePair<Component, Dictionary<string, object>> f in fields)
				{
					s_placeholderBudget = 3000;
					FillPlaceholders(f.Key, f.Key.gameObject, 0);
					// A reference the prefab leaves empty on purpose (null) stays empty.
					foreach (FieldInfo fi in SerializedFields(f.Key.GetType()))
						if (!fi.FieldType.IsValueType && f.Value.ContainsKey(fi.Name) && f.Value[fi.Name] == null) fi.SetValue(f.Key, null);
				}
				return type == typeof(GameObject) ? (Object)root : root.GetComponent(type);
			}
			finally { Engine.s_assetScope--; s_prefabRoot = outer; }
		}
		static GameObject PrefabNode(Dictionary<string, object> json, string name, GameObject parent, List<KeyValuePair<Component, Dictionary<string, object>>> fields)
		{
			GameObject go = new GameObject(name);
			go.m_placeholder = true;
			if (parent != null) go.transform.SetParent(parent.transform, false);
			object v;
			if (json.TryGetValue("components", out v) && v is Dictionary<string, object>)
				foreach (KeyValuePair<string, object> c in (Dictionary<string, object>)v)
				{
					Type t = ScriptType(c.Key);
					if (t == null) { Debug.LogError("prefab " + name + ": no class " + c.Key); continue; }
					fields.Add(new KeyValuePair<Component, Dictionary<string, object>>(go.AddComponentQuiet(t), c.Value as Dictionary<string, object> ?? new Dictionary<string, object>()));
				}
			if (json.TryGetValue("children", out v) && v is Dictionary<string, object>)
				foreach (KeyValuePair<string, object> c in (Dictionary<string, object>)v)
					PrefabNode(c.Value as Dictionary<string, object> ?? new Dictionary<string, object>(), c.Key, go, fields);
			return go;
		}
		static Transform PrefabPath(Transform t, string path)
		{
			if (path == "") return t;
			foreach (string part in path.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		static Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		static Type ScriptType(string name)
		{
			Type t;
			if (s_types.TryGetValue(name, out t)) return t;
			t = Engine_.GetType("UnityEngine." + name);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) if (t == null && !a.IsDynamic) t = a.GetType(name);
			return s_types[name] = t != null && typeof(Component).IsAssignableFrom(t) ? t : null;
		}

		// While a bundle loads an asset: a string in a ScriptableObject-typed field names another asset of the bundle.
		internal static Func<string, Type, Object> s_resolve;

		internal static void Populate(object target, Dictionary<string, object> json)
		{
			Type type = target.GetType();
			List<FieldInfo> fields = type.Assembly == Engine_ ? new List<FieldInfo>(type.GetFields(BindingFlags.Instance | BindingFlags.Public)) : SerializedFields(type);
			foreach (FieldInfo f in fields)
			{
				object j;
				if (!json.TryGetValue(f.Name, out j)) continue;
				object v = Convert(j, f.FieldType);
				if (v != null || !f.FieldType.IsValueType) f.SetValue(target, v);
			}
			if (type.Assembly == Engine_)
				foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
				{
					object j;
					if (p.CanWrite && p.GetIndexParameters().Length == 0 && json.TryGetValue(p.Name, out j)) p.SetValue(target, Convert(j, p.PropertyType), null);
				}
		}

		static object Convert(object j, Type t)
		{
			if (j == null) return t.IsValueType ? Activator.CreateInstance(t) : DefaultValue(t, 0);
			if (t == typeof(string)) return j as string ?? System.Convert.ToString(j, CultureInfo.InvariantCulture);
			if (t.IsEnum) return j is string ? Enum.Parse(t, (string)j) : Enum.ToObject(t, System.Convert.ToInt64(j, CultureInfo.InvariantCulture));
			if (t.IsPrimitive) return System.Convert.ChangeType(j is string && t != typeof(char) ? double.Parse((string)j, CultureInfo.InvariantCulture) : j, t, CultureInfo.InvariantCulture);
			if (t.IsArray || t.IsGenericType)
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				List<object> items = j as List<object> ?? new List<object>();
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(e, items.Count);
					for (int i = 0; i < items.Count; i++) a.SetValue(Convert(items[i], e), i);
					return a;
				}
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object i in items) l.Add(Convert(i, e));
				return l;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (j is string && s_resolve != null && typeof(ScriptableObject).IsAssignableFrom(t)) return s_resolve((string)j, t);
				if (j is string && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t == typeof(Object)))
				{
					// An object of the same prefab (for an Object field: its first script, else the GameObject), else another
					// asset of the bundle (a prefab).
					Transform n = s_prefabRoot == null ? null : PrefabPath(s_prefabRoot.transform, (string)j);
					if (n != null && t == typeof(Object)) { MonoBehaviour[] m = n.gameObject.GetComponents<MonoBehaviour>(); return m.Length > 0 ? (Object)m[0] : n.gameObject; }
					if (n != null) return t == typeof(GameObject) ? (Object)n.gameObject : n.GetComponent(t);
					return s_resolve != null && t != typeof(Object) ? s_resolve((string)j, t) : null;
				}
				if (t == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(t)) return FromJson(j, t, "");
				// Art the data names (a clip...): a blank of that name, or with the values given.
				if (t.Assembly == Engine_ && t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
				{
					Object a = Blank(t, j as string ?? "");
					if (j is Dictionary<string, object>) Populate(a, (Dictionary<string, object>)j);
					return a;
				}
				return null;
			}
			Dictionary<string, object> d = j as Dictionary<string, object>;
			if (d == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			object o = NewInstance(t);
			FillDefaults(o);
			Populate(o, d);
			return o;
		}
	}

	// A small JSON reader and writer: objects -> Dictionary<string, object>, arrays -> List<object>,
	// numbers -> double, strings, bools and null.
	internal static class Json
	{
		internal static object Parse(string s) { int i = 0; object v = Value(s, ref i); return v; }

		static void Ws(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

		static object Value(string s, ref int i)
		{
			Ws(s, ref i);
			if (i >= s.Length) throw new FormatException("JSON: unexpected end");
			char c = s[i];
			if (c == '{')
			{
				Dictionary<string, object> d = new Dictionary<string, object>();
				i++; Ws(s, ref i);
				if (s[i] == '}') { i++; return d; }
				while (true)
				{
					Ws(s, ref i);
					string k = Str(s, ref i);
					Ws(s, ref i); i++; // ':'
					d[k] = Value(s, ref i);
					Ws(s, ref i);
					if (s[i++] == '}') return d;
				}
			}
			if (c == '[')
			{
				List<object> l = new List<object>();
				i++; Ws(s, ref i);
				if (s[i] == ']') { i++; return l; }
				while (true)
				{
					l.Add(Value(s, ref i));
					Ws(s, ref i);
					if (s[i++] == ']') return l;
				}
			}
			if (c == '"') return Str(s, ref i);
			if (s.Substring(i).StartsWith("true")) { i += 4; return true; }
			if (s.Substring(i).StartsWith("false")) { i += 5; return false; }
			if (s.Substring(i).StartsWith("null")) { i += 4; return null; }
			int start = i;
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
			if (i == start) throw new FormatException("JSON: unexpected '" + c + "' at " + i);
			return double.Parse(s.Substring(start, i - start), CultureInfo.InvariantCulture);
		}

		static string Str(string s, ref int i)
		{
			StringBuilder b = new StringBuilder();
			i++; // opening quote
			while (s[i] != '"')
			{
				char c = s[i++];
				if (c != '\\') { b.Append(c); continue; }
				c = s[i++];
				switch (c)
				{
					case 'n': b.Append('\n'); break;
					case 't': b.Append('\t'); break;
					case 'r': b.Append('\r'); break;
					case 'b': b.Append('\b'); break;
					case 'f': b.Append('\f'); break;
					case 'u': b.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
					default: b.Append(c); break;
				}
			}
			i++;
			return b.ToString();
		}

		internal static string Write(object v)
		{
			if (v == null) return "null";
			if (v is bool) return (bool)v ? "true" : "false";
			if (v is double) return ((double)v).ToString("R", CultureInfo.InvariantCulture);
			if (v is string) return "\"" + ((string)v).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
			StringBuilder b = new StringBuilder();
			if (v is Dictionary<string, object>)
			{
				foreach (KeyValuePair<string, object> p in (Dictionary<string, object>)v)
					b.Append(b.Length == 0 ? "{" : ",").Append(Write(p.Key)).Append(':').Append(Write(p.Value));
				return b.Length == 0 ? "{}" : b.Append('}').ToString();
			}
			foreach (object e in (List<object>)v) b.Append(b.Length == 0 ? "[" : ",").Append(Write(e));
			return b.Length == 0 ? "[]" : b.Append(']').ToString();
		}
	}
}
