/*
 * Loads prefabs from Resources and checks the fields their editor bakes have stored: character,
 * mover, prop and rigidbody lists on a map, a mover's path, a character's limbs and held prop, a
 * body part's links, and one entry per weapon. These tests only read loaded assets. The last one
 * starts the game, builds a small level in code, and checks that ChangeModel on the `test`
 * component swaps each marked plank for a copy of the wooden box prefab, keeping its transform and
 * physics values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The editor's bakes as the views run them, and the plank replacer.</summary>
    public class EditorToolTests
    {
        /// <summary>
        /// Resources.Load returns null for a missing path, so a wrong path shows up as a
        /// NullReferenceException at the next GetComponent call, not as a failed assert.
        /// </summary>
        static GameObject View(string path) => Resources.Load<GameObject>(path);

        [Fact]
        public void MapBakeCollectsTargetsMoversPropsAndHeldBodies()
        {
            GameObject map = View("Entities/Prefabs/map/map_3");
            MapController mc = map.GetComponent<MapController>();
            // The order matters: the list follows the three characters' order in the map
            // hierarchy, and the target count of 3 matches those three.
            Assert.Equal(new[] { "man_1", "man_2", "man_move" }, mc.lis_CharacterControllers.Select(c => c.name));
            Assert.Equal(3, mc.i_TargetCount);
            Assert.Equal(new[] { "mover" }, mc.lis_MoveController.Select(m => m.name));
            Assert.Equal(12, mc.lis_PropController.Count);
            // Only four bodies are collected: the two standing characters and the props firm_1 and
            // bomb_2. The moving character man_move has no entry.
            Assert.Equal(new[] { "man_1", "man_2", "firm_1", "bomb_2" }, mc.lis_AllRigidbody.Select(r => r.name));
            // Every rigidbody in the map outside layer 12 must have been baked kinematic. Bodies
            // on layer 12 are skipped by the filter and may be either.
            Assert.All(map.GetComponentsInChildren<Rigidbody>().Where(r => r.gameObject.layer != 12), r => Assert.True(r.isKinematic));
        }

        [Fact]
        public void MoverBakeTakesItsPathTimeAndStartPoint()
        {
            MoveController mover = View("Entities/Prefabs/map/map_3").GetComponentInChildren<MoveController>();
            // The path runs out and back: from x -3.5 to -1.8 and back to -3.5, so its first and
            // last points are equal.
            Assert.Equal(new[] { new Vector3(-3.5f, 0, 2), new Vector3(-1.8f, 0, 2), new Vector3(-3.5f, 0, 2) }, mover.lis_Path);
            Assert.Equal(3.4f, mover.f_MoveTime, 3);
            // The baked start point is the first path point, written into the target's local
            // position.
            Assert.Equal(mover.lis_Path[0], mover.tran_MoveTarget.localPosition);
            Assert.Same(mover.tran_MoveTarget.GetComponent<Animator>(), mover.an_Target);
        }

        [Fact]
        public void CharacterBakeGathersItsLimbsAndThePropItHolds()
        {
            GameObject map = View("Entities/Prefabs/map/map_2");
            CharacterMatchman man = map.transform.Find("man_1").GetComponent<CharacterMatchman>();
            // Comparing two tuples checks all four baked references in one assert, and a mismatch
            // reports the whole tuple.
            Assert.Equal((man.transform.Find("LiftPoint"), man.GetComponent<Collider>(), man.GetComponent<Rigidbody>(), man.GetComponent<Animator>()),
                (man.tran_LiftPoint, man.sCollider, man.sRigidbody, man.an_CharacterAn));
            // Limbs are gathered in hierarchy order, body before head. Each limb rigidbody is
            // kinematic, and each collider is enabled and solid.
            Assert.Equal(new[] { "body", "head" }, man.lis_Rigidbody.Select(r => r.name));
            Assert.All(man.lis_Rigidbody, r => Assert.True(r.isKinematic));
            Assert.Equal(new[] { "body", "head" }, man.lis_Collider.Select(c => c.name));
            Assert.All(man.lis_Collider, c => Assert.True(c.enabled && !c.isTrigger));
            // man_1 holds nothing. man_3 holds bomb_1, which the bake has placed at its holder's
            // local origin.
            Assert.Null(man.prop_Pendant);
            CharacterMatchman holder = map.transform.Find("man_3").GetComponent<CharacterMatchman>();
            Assert.Equal("bomb_1", holder.prop_Pendant.name);
            Assert.Equal(Vector3.zero, holder.prop_Pendant.transform.localPosition);
        }

        [Fact]
        public void BodyPartBakeFindsItsBodyAndCharacter()
        {
            Transform man = View("Entities/Prefabs/map/map_1").transform.Find("man_2");
            PropCharacterBody head = man.Find("head").GetComponent<PropCharacterBody>();
            // The head links to the Rigidbody on its own object and to the CharacterController on
            // its parent man_2.
            Assert.Equal((head.GetComponent<Rigidbody>(), man.GetComponent<CharacterController>()), (head.sRigidbody, head.sPropCharacter));
        }

        [Fact]
        public void WeaponItemBakeMakesAToggleAndModelPerWeapon()
        {
            WeaponItem item = View("UI/Prefabs/NewWeaponPanel").GetComponentInChildren<WeaponItem>();
            // Each weapon gets one entry, in key order 98k, awm, rpg.
            Assert.Equal(new[] { "98k", "awm", "rpg" }, item.lis_WeaponData.Select(w => w.str_Key));
            Assert.All(item.lis_WeaponData, w =>
            {
                // Each entry's toggle is active and is a direct child of the item. Its skin is an
                // instance of "ui_weapon_" plus the key, placed under model_point, and has at
                // least one mesh renderer collected.
                Assert.True(w.tl_Select.gameObject.activeSelf && w.tl_Select.transform.parent == item.transform);
                Assert.Equal("ui_weapon_" + w.str_Key + "(Clone)", w.sWeaponSkin.name);
                Assert.Equal("model_point", w.sWeaponSkin.transform.parent.name);
                Assert.NotEmpty(w.lis_MeshRenderer);
            });
        }

        [Fact]
        public void ChangeModelReplacesMarkedPlanksWithBoxesKeepingTheirPlace()
        {
            // A running game is needed so that ChangeModel can instantiate and destroy objects.
            InProcess.Game();
            GameObject root = new GameObject("level");
            test tool = root.AddComponent<test>();
            Transform props = new GameObject("props").transform;
            props.SetParent(root.transform);
            // Each helper plank has its own Rigidbody assigned to sRigidbody, so mass can be read
            // from the replacement.
            PropPlank Plank(string name, Transform parent)
            {
                PropPlank p = new GameObject(name).AddComponent<PropPlank>();
                p.transform.SetParent(parent);
                p.sRigidbody = p.gameObject.AddComponent<Rigidbody>();
                return p;
            }
            // The plank to be replaced is named "---". It gets a transform and physics values that
            // differ from the defaults, so copying them can be checked.
            PropPlank marked = Plank("---", props);
            marked.transform.localPosition = new Vector3(1, 2, 3);
            marked.transform.localScale = new Vector3(2, 1, 1);
            marked.transform.localEulerAngles = new Vector3(0, 90, 0);
            marked.f_ImpulseMax = 7;
            marked.sRigidbody.mass = 3;
            // A plank with another name and a bare "---" object without PropPlank both have to
            // survive. Only an object that has the name and the component at once is replaced.
            Plank("plank", props);
            new GameObject("---").transform.SetParent(props);
            // The box template has no parent, so it is not one of the props children being
            // scanned.
            tool.prop_woodenbox = Plank("prop_woodenbox", null).gameObject;

            tool.ChangeModel();
            // The box copy is added at the end of props and the marked plank is gone, which leaves
            // the order plank, "---", box.
            Assert.Equal(new[] { "plank", "---", "prop_woodenbox(Clone)" }, props.Cast<Transform>().Select(t => t.name));
            Transform box = props.GetChild(2);
            // Unity's Vector3 == allows a tiny tolerance, so Euler angles read back after the
            // rotation still match exactly 90 degrees.
            Assert.True(box.localPosition == new Vector3(1, 2, 3) && box.localScale == new Vector3(2, 1, 1) && box.localEulerAngles == new Vector3(0, 90, 0));
            Assert.Equal((7f, 3f), (box.GetComponent<PropPlank>().f_ImpulseMax, box.GetComponent<Rigidbody>().mass));
            // Unity's overloaded == reports a destroyed object as null, which shows the marked
            // plank was destroyed and not just detached.
            Assert.True(marked == null);
        }
    }
}
