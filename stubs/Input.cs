// A plain stand-in for Unity's Input System package, not the package: the project's action asset,
// PlayerInput's "Send Messages" behaviour fed by the host, control schemes, pointer bindings with
// their processors, and the mouse delta. Written from the game's callers and the package's
// public documentation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Devices, actions, bindings and PlayerInput as plain objects: FromJson builds an asset of
    /// maps, actions and bindings, PlayerInput holds one chosen map, and Send hands a float wrapped
    /// in InputValue to each awake, undestroyed MonoBehaviour on its object, after Process has run
    /// a binding's processors.
    /// </summary>
    public class InputDevice
    {
    }

    public class Keyboard : InputDevice
    {
        /// <summary>
        /// Always a keyboard here, while the package's Keyboard.current is null when no keyboard is
        /// present.
        /// </summary>
        public static Keyboard current { get; } = new Keyboard();
    }

    public class Mouse : InputDevice
    {
        public static Mouse current { get; } = new Mouse();
        public readonly Vector2Control delta = new Vector2Control();
    }

    public class Gamepad : InputDevice
    {
        internal static readonly List<Gamepad> connected = new List<Gamepad>();
        public static IReadOnlyList<Gamepad> all { get { return connected; } }
    }

    public class Joystick : InputDevice
    {
        internal static readonly List<Joystick> connected = new List<Joystick>();
        public static IReadOnlyList<Joystick> all { get { return connected; } }
    }

    public class Vector2Control
    {
        internal Vector2 value;

        public Vector2 ReadValue()
        {
            return value;
        }
    }

    public class InputValue
    {
        readonly float value;

        internal InputValue(float value)
        {
            this.value = value;
        }

        public TValue Get<TValue>() where TValue : struct
        {
            // Only a float is held, so Get<Vector2>() throws InvalidCastException here, where the
            // package returns the value of a vector action.
            return (TValue)Convert.ChangeType(value, typeof(TValue), CultureInfo.InvariantCulture);
        }
    }

    public class InputBinding
    {
        public string path;
        public string groups = "";
        public List<string> processors = new List<string>();
    }

    public class InputAction
    {
        public string name;
        public string type;
        public readonly List<InputBinding> bindings = new List<InputBinding>();

        public BindingSyntax AddBinding(string path)
        {
            InputBinding binding = new InputBinding { path = path };
            bindings.Add(binding);
            return new BindingSyntax(binding);
        }

        /// <summary>Button actions send only on press.</summary>
        internal bool IsButton { get { return type == "Button"; } }
    }

    public struct BindingSyntax
    {
        readonly InputBinding binding;

        internal BindingSyntax(InputBinding binding)
        {
            this.binding = binding;
        }

        public BindingSyntax WithGroup(string group)
        {
            binding.groups = binding.groups.Length == 0 ? group : binding.groups + ";" + group;
            return this;
        }

        public BindingSyntax WithProcessor(string processor)
        {
            binding.processors.Add(processor);
            return this;
        }
    }

    public class InputActionMap
    {
        public string name;
        public readonly List<InputAction> actions = new List<InputAction>();

        public InputAction FindAction(string actionName)
        {
            return actions.FirstOrDefault(a => a.name == actionName);
        }
    }

    public class InputActionAsset : Object
    {
        public readonly List<InputActionMap> actionMaps = new List<InputActionMap>();
        public readonly List<string> controlSchemes = new List<string>();

        public InputAction this[string actionNameOrId]
        {
            get
            {
                // Only a plain action name matches here; the package's indexer also accepts a
                // "map/action" path or an action's id.
                return actionMaps.Select(m => m.FindAction(actionNameOrId)).FirstOrDefault(a => a != null)
                    ?? throw new KeyNotFoundException("No action '" + actionNameOrId + "'");
            }
        }

        public InputActionMap FindActionMap(string nameOrId)
        {
            return actionMaps.FirstOrDefault(m => m.name == nameOrId);
        }

        /// <summary>Reads an .inputactions file: its maps, their actions and bindings, and the control schemes.</summary>
        public static InputActionAsset FromJson(string json)
        {
            InputActionAsset asset = new InputActionAsset();
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement root = doc.RootElement;
                asset.name = root.TryGetProperty("name", out JsonElement name) ? name.GetString() : "";
                foreach (JsonElement m in root.GetProperty("maps").EnumerateArray())
                {
                    InputActionMap map = new InputActionMap { name = m.GetProperty("name").GetString() };
                    foreach (JsonElement a in m.GetProperty("actions").EnumerateArray())
                        map.actions.Add(new InputAction { name = a.GetProperty("name").GetString(), type = a.GetProperty("type").GetString() });
                    if (m.TryGetProperty("bindings", out JsonElement bindings))
                    {
                        foreach (JsonElement b in bindings.EnumerateArray())
                        {
                            InputBinding binding = new InputBinding { path = b.GetProperty("path").GetString(), groups = b.TryGetProperty("groups", out JsonElement g) ? g.GetString() : "" };
                            if (b.TryGetProperty("processors", out JsonElement p) && p.GetString().Length > 0)
                                binding.processors.AddRange(p.GetString().Split(';'));
                            map.FindAction(b.GetProperty("action").GetString())?.bindings.Add(binding);
                        }
                    }
                    asset.actionMaps.Add(map);
                }
                if (root.TryGetProperty("controlSchemes", out JsonElement schemes))
                {
                    foreach (JsonElement s in schemes.EnumerateArray())
                        asset.controlSchemes.Add(s.GetProperty("name").GetString());
                }
            }
            return asset;
        }
    }

    public struct InputUser
    {
        readonly PlayerInput input;

        internal InputUser(PlayerInput input)
        {
            this.input = input;
        }

        public void ActivateControlScheme(string schemeName)
        {
            if (!input.actions.controlSchemes.Contains(schemeName))
                throw new ArgumentException("No control scheme '" + schemeName + "'");
            input.scheme = schemeName;
        }
    }

    /// <summary>Sends each action of its current map to its object's scripts as On + the action's name.</summary>
    public class PlayerInput : Behaviour
    {
        public InputActionAsset actions;
        internal string scheme;
        InputActionMap map;
        internal InputDevice[] devices = new InputDevice[0];

        public string currentControlScheme { get { return scheme; } }
        public InputActionMap currentActionMap { get { return map; } }
        public InputUser user { get { return new InputUser(this); } }

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            map = actions.FindActionMap(mapNameOrId) ?? throw new ArgumentException("No action map '" + mapNameOrId + "'");
        }

        public bool SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
        {
            // Always true, with no check of the scheme or the devices, where the package returns
            // false when the switch fails.
            scheme = controlScheme;
            this.devices = devices;
            return true;
        }

        internal void Send(InputAction action, float value)
        {
            if (action.IsButton && value <= 0)
                return;
            string message = "On" + action.name.Replace(" ", "");
            foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.awoken && !b.destroyed)
                    Host.Send(b, message, new InputValue(value));
            }
        }

        internal static IEnumerable<PlayerInput> Active()
        {
            return Host.objects.ToArray().SelectMany(go => go.components.OfType<PlayerInput>()).Where(p => p.isActiveAndEnabled && p.map != null);
        }

        /// <summary>The value of a pointer binding through its processors.</summary>
        internal static float Process(InputBinding binding, float value)
        {
            foreach (string processor in binding.processors)
            {
                int open = processor.IndexOf('(');
                string kind = open < 0 ? processor : processor.Substring(0, open);
                Dictionary<string, float> p = new Dictionary<string, float>();
                if (open >= 0)
                {
                    foreach (string pair in processor.Substring(open + 1).TrimEnd(')').Split(','))
                    {
                        string[] kv = pair.Split('=');
                        p[kv[0].Trim()] = float.Parse(kv[1], CultureInfo.InvariantCulture);
                    }
                }
                float min = p.TryGetValue("min", out float a) ? a : 0, max = p.TryGetValue("max", out float b) ? b : 1;
                // Kinds match only in these lower-case spellings, and any other processor leaves
                // the value unchanged here, while the package looks processor names up ignoring
                // case.
                switch (kind)
                {
                    case "normalize":
                        float zero = p.TryGetValue("zero", out float z) ? z : min;
                        if (zero <= min)
                            value = (value - min) / (max - min);
                        else
                            value = value >= zero ? (value - zero) / (max - zero) : (value - zero) / (zero - min);
                        break;
                    case "clamp":
                        value = Mathf.Clamp(value, min, max);
                        break;
                    case "axisdeadzone":
                        float abs = Mathf.Abs(value);
                        value = abs < min ? 0 : abs > max ? Mathf.Sign(value) : Mathf.Sign(value) * (abs - min) / (max - min);
                        break;
                }
            }
            return value;
        }
    }
}
