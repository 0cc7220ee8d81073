// The engine's part, and no more: builds the objects that the game's scene would hold. Scenes are
// not written here; this stands in for loading one. Sprites are blank placeholders named after
// their fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

namespace Example
{
    public static class Scene
    {
        const int BoxLayer = 8;
        static Dictionary<string, GameObject> named;
        static Dictionary<Transform, int> slots;

        /// <summary>
        /// Builds the scene; only the menu screen shows.
        /// </summary>
        public static void Build() {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>().orthographicSize = 1.2f;
            var dispatcher = camera.AddComponent<InputDispatcher>();
            dispatcher.collisionMask = 1 << BoxLayer;
            // Zoom runs first: a pan would claim every frame of a pinch.
            camera.AddComponent<ZoomGestureRecognizer>().priority = 1;
            camera.AddComponent<PanGestureRecognizer>().priority = 2;
            var box = new GameObject("box") { layer = BoxLayer };
            box.transform.position = new Vector3(1.8f, -0.9f, 0);
            box.AddComponent<Collider>().size = new Vector3(0.3f, 0.3f, 0.3f);
            dispatcher.RegisterResponder(new Responder());

            new GameObject("Storage").AddComponent<Storage>();
            new GameObject("InputDispatcher2D").AddComponent<InputDispatcher2D>();
            new GameObject("FacebookShare").AddComponent<FacebookShare>();
            new GameObject("MemoryManager").AddComponent<MemoryManager>();
            new GameObject("SceneLoom").AddComponent<SceneLoom>();

            named = new Dictionary<string, GameObject>();
            slots = new Dictionary<Transform, int>();
            var menu = Panel("menu", "obj_menu");
            var settings = Panel("settings", "settingsMenu");
            var shop = Panel("shop", "shopMenu", "obj_shop");
            var profile = Panel("profile", "profileMenu", "obj_profile");
            var game = Panel("game", "game_menu");
            var gameOver = Panel("gameOver");
            named["obj_buy_confirm"] = Child(shop, "buyConfirmDialog");

            var prefabs = new GameObject("prefabs");
            prefabs.SetActive(false);
            var falling = Prefab(prefabs, "object", "PoolObject", 0.15f, 0.15f);
            falling.AddComponent<Rigidbody2D>().gravityScale = 0;
            named["object_prefab"] = falling;
            named["obj_diamond"] = Prefab(prefabs, "diamond", "Diamond", 0.1f, 0.1f);
            named["bird_prefab"] = Prefab(prefabs, "bird", "Bird", 0.25f, 0.2f);
            named["bird_prefab"].AddComponent<BirdMovement>();
            named["rabbit_prefab"] = Prefab(prefabs, "rabbit", "Rabbit", 0.15f, 0.15f);
            named["rabbit_prefab"].AddComponent<RabbitMovement>();
            named["txt_anim"] = Child(prefabs, "txt_anim");
            named["txt_anim"].AddComponent<TextMeshPro>();

            var player = Child(game, "player");
            player.tag = "Player";
            player.AddComponent<Rigidbody2D>().gravityScale = 0.6f;
            Box(player, 0.2f, 0.3f, false);
            player.AddComponent<Animator>();
            Draw(player, "player");
            named["player"] = player;
            var ground = Child(game, "ground");
            ground.transform.position = new Vector3(0, -1, 0);
            Box(ground, 4.4f, 0.16f, false);
            Draw(ground, "ground");
            ground.AddComponent<Ground>();
            var collector = Child(game, "collector");
            collector.transform.position = new Vector3(0, -1.4f, 0);
            Box(collector, 6, 0.2f, true);
            collector.AddComponent<DestroyObjectsOnPool>();

            var touch = game.AddComponent<TouchController>();
            touch.btn_left = Button(game, "btn-left", out touch.srLeft).gameObject;
            touch.btn_right = Button(game, "btn-right", out touch.srRight).gameObject;
            touch.btn_jump = Button(game, "btn-jump", out touch.srJump).gameObject;
            Fill(touch, game);
            var diamond = player.AddComponent<Diamond>();
            diamond.txt_diamond = touch.txt_diamond;
            Fill(diamond, game);
            Fill(player.AddComponent<PlayerCollision>(), game);
            Fill(game.AddComponent<ObjectsPool>(), game);
            Fill(game.AddComponent<CreateDiamond>(), game);
            Fill(game.AddComponent<CreateBirds>(), game);
            Fill(game.AddComponent<CreateRabbit>(), game);

            Fill(menu.AddComponent<MenuController>(), menu);
            Fill(settings.AddComponent<SettingsController>(), settings);
            Fill(shop.AddComponent<ShopController>(), shop);
            Fill(profile.AddComponent<ProfileController>(), profile);
            Fill(gameOver.AddComponent<GameOverController>(), gameOver);
            menu.SetActive(true);
        }

        /// <summary>
        /// A hidden screen, known to the controllers' fields by its name and the other names given.
        /// </summary>
        static GameObject Panel(string name, params string[] names) {
            var g = new GameObject(name);
            g.SetActive(false);
            named[name] = g;
            foreach (var n in names) named[n] = g;
            return g;
        }

        /// <summary>
        /// Each new child takes the next place on a grid over its screen.
        /// </summary>
        static GameObject Child(GameObject parent, string name) {
            var root = parent.transform;
            while (root.parent != null) root = root.parent;
            slots.TryGetValue(root, out int slot);
            slots[root] = slot + 1;
            var g = new GameObject(name);
            g.transform.parent = parent.transform;
            g.transform.position = new Vector3(-1.6f + 0.4f * (slot % 9), 1f - 0.25f * (slot / 9), 0);
            return g;
        }

        static GameObject Prefab(GameObject root, string name, string tag, float width, float height) {
            var g = Child(root, name);
            g.tag = tag;
            Box(g, width, height, true);
            Draw(g, name);
            return g;
        }

        static Collider2D Box(GameObject g, float width, float height, bool trigger) {
            var box = g.AddComponent<Collider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = trigger;
            return box;
        }

        static SpriteRenderer Draw(GameObject g, string sprite) {
            var sr = g.AddComponent<SpriteRenderer>();
            sr.sprite = sprite == null ? null : new Sprite { name = sprite };
            return sr;
        }

        static Collider2D Button(GameObject parent, string name, out SpriteRenderer sr) {
            var g = Child(parent, name);
            g.transform.position += new Vector3(0, 0, -4);
            sr = Draw(g, null);
            return Box(g, 0.3f, 0.2f, true);
        }

        /// <summary>
        /// Fills the controller's empty public fields by their names: each btnX collider is a button
        /// drawn by the srX renderer with the plain sprite named X, sprites are blanks named after
        /// their fields, bars come nine to a row, and screens and prefabs are found by name. The
        /// buy-confirm dialog's parts go into the dialog.
        /// </summary>
        static void Fill(Component c, GameObject panel) {
            var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            foreach (var f in fields) {
                if (f.GetValue(c) != null) continue;
                var type = f.FieldType;
                var parent = f.Name.Replace("_", "").ToLower().Contains("buyconfirm") ? named["obj_buy_confirm"] : panel;
                if (type == typeof(Collider2D)) {
                    f.SetValue(c, Button(parent, f.Name, out var sr));
                    c.GetType().GetField("sr" + f.Name.Substring(3)).SetValue(c, sr);
                } else if (type == typeof(Sprite)) {
                    f.SetValue(c, new Sprite { name = f.Name });
                } else if (type == typeof(SpriteRenderer)) {
                    f.SetValue(c, Draw(Child(parent, f.Name), f.Name));
                } else if (type == typeof(TextMeshPro)) {
                    f.SetValue(c, Child(parent, f.Name).AddComponent<TextMeshPro>());
                } else if (type == typeof(AudioSource)) {
                    f.SetValue(c, Child(parent, f.Name).AddComponent<AudioSource>());
                } else if (type == typeof(GameObject[])) {
                    f.SetValue(c, Enumerable.Range(0, 9).Select(i => Draw(Child(parent, f.Name + i), "bar").gameObject).ToArray());
                } else if (type == typeof(GameObject) && named.TryGetValue(f.Name, out var g)) {
                    f.SetValue(c, g);
                }
            }
            foreach (var f in fields) {
                if (!f.Name.StartsWith("sr") || !(f.GetValue(c) is SpriteRenderer sr) || sr.sprite != null) continue;
                var plain = c.GetType().GetField(char.ToLower(f.Name[2]) + f.Name.Substring(3));
                if (plain != null && plain.FieldType == typeof(Sprite)) sr.sprite = (Sprite)plain.GetValue(c);
            }
        }

        /// <summary>
        /// The input library's caller: prints the events InputDispatcher hands it, but for the
        /// updates of a finger held still.
        /// </summary>
        class Responder : IInputResponder
        {
            public void ProcessInput(InputEvent e) {
                if (e.state == InputEventState.UPDATE && e.delta.x == 0 && e.delta.y == 0) return;
                if (e.symbolicCode != KeyCode.None) {
                    Console.WriteLine("input " + e.state + " key " + e.symbolicCode);
                } else {
                    Console.WriteLine("input " + e.state + " finger " + e.id + " at " + e.pos + " on " + (e.hit ? e.hit.name : "nothing"));
                }
            }
        }
    }
}
