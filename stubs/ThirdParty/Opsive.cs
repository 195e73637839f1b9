// Small working replacement of the Opsive Third Person Controller parts the player uses: an inventory of
// item types by id with clips and reserves, hitscan shootable weapons, the rigidbody character controller
// with its abilities, and the camera controller with its states. Own code, written from the callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    /// <summary>An item type, known by its id; a weapon's or a consumable's (ammo).</summary>
    public class ItemType : UnityEngine.Object
    {
        public int ID;
        public ItemType(string name, int id) { this.name = name; ID = id; }
    }

    public class PrimaryItemType : ItemType { public PrimaryItemType(string name, int id) : base(name, id) { } }
    public class ConsumableItemType : ItemType { public ConsumableItemType(string name, int id) : base(name, id) { } }

    /// <summary>An item the character can carry; picking it up moves it to where the character holds it.</summary>
    public class Item : MonoBehaviour
    {
        public ItemType ItemType;
        [SerializeField] internal Transform m_HoldTransform;
    }

    public class ShootableWeapon : Item
    {
        public ConsumableItemType m_ConsumableItemType;
        public int m_ClipSize;
        public float m_HitscanDamageAmount;
        /// <summary>Seconds between two shots.</summary>
        public float m_FireRate = 0.1f;
        public float m_HitscanRange = 100;
        public LayerMask m_HitscanImpactLayers = ~0;
        internal int loaded;
        private float nextShot;

        private Inventory Inventory { get { return GetComponentInParent<Inventory>(); } }

        public bool CanUse() { return loaded > 0 && Time.time >= nextShot; }

        /// <summary>Fires one round through the centre of the main camera's view and hands the damage to what it hits.</summary>
        public bool TryUse()
        {
            if (!CanUse()) return false;
            loaded--;
            nextShot = Time.time + m_FireRate;
            RaycastHit hit;
            if (Camera.main != null && Physics.Raycast(Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0)), out hit, m_HitscanRange, m_HitscanImpactLayers))
            {
                hit.collider.gameObject.SendMessageUpwards("Damage", m_HitscanDamageAmount);
            }
            if (loaded == 0) Inventory.Reload(this);
            return true;
        }

        public void TryStopUse() { }
    }

    public class Inventory : MonoBehaviour
    {
        [Serializable]
        public class ItemAmount
        {
            public ItemType ItemType;
            public int Amount;
        }

        /// <summary>What the character starts with; the first entry is the item it holds.</summary>
        public ItemAmount[] DefaultLoadout;
        /// <summary>Every item the character can carry, picked up or not.</summary>
        [SerializeField] private Item[] m_Items;
        private readonly List<Item> carried = new List<Item>();
        private readonly Dictionary<int, int> reserve = new Dictionary<int, int>();
        private Item current;

        private void Awake()
        {
            foreach (ItemAmount loadout in DefaultLoadout) PickupItem(loadout.ItemType.ID, loadout.Amount, true, true);
        }

        public Item GetCurrentItem(Type itemType)
        {
            return current != null && itemType.IsInstanceOfType(current.ItemType) ? current : null;
        }

        /// <summary>A weapon: the rounds in its clip (loaded) or in the reserve of its ammo; a consumable: its reserve.</summary>
        public int GetItemCount(ItemType itemType, bool loaded)
        {
            ShootableWeapon weapon = carried.Find(i => i.ItemType == itemType) as ShootableWeapon;
            if (weapon == null) return Reserve(itemType.ID);
            return loaded ? weapon.loaded : Reserve(weapon.m_ConsumableItemType.ID);
        }

        /// <summary>A weapon goes to where the character holds it; ammo fills the clips that use it, the rest goes to the reserve.</summary>
        public bool PickupItem(int itemId, int amount, bool equip, bool immediateActivation)
        {
            Item item = Array.Find(m_Items, i => i.ItemType.ID == itemId);
            if (item != null)
            {
                if (item.m_HoldTransform != null) item.transform.SetParent(item.m_HoldTransform, false);
                item.transform.localPosition = Vector3.zero;
                item.gameObject.SetActive(true);
                if (!carried.Contains(item)) carried.Add(item);
                if (equip && current == null) current = item;
                return true;
            }
            foreach (Item i in carried)
            {
                ShootableWeapon weapon = i as ShootableWeapon;
                if (weapon == null || weapon.m_ConsumableItemType == null || weapon.m_ConsumableItemType.ID != itemId) continue;
                int load = Math.Min(amount, weapon.m_ClipSize - weapon.loaded);
                if (load <= 0) continue;
                weapon.loaded += load;
                amount -= load;
            }
            reserve[itemId] = Reserve(itemId) + amount;
            return true;
        }

        internal void Reload(ShootableWeapon weapon)
        {
            int id = weapon.m_ConsumableItemType.ID;
            int load = Math.Min(Reserve(id), weapon.m_ClipSize - weapon.loaded);
            weapon.loaded += load;
            reserve[id] = Reserve(id) - load;
        }

        private int Reserve(int id) { return reserve.TryGetValue(id, out int n) ? n : 0; }
    }

    public class RigidbodyCharacterController : MonoBehaviour
    {
        public Abilities.Ability[] Abilities;
        public bool Aim;

        public bool TryStartAbility(Abilities.Ability ability)
        {
            if (ability.IsActive) return false;
            ability.IsActive = true;
            return true;
        }

        public bool TryStopAbility(Abilities.Ability ability)
        {
            if (!ability.IsActive) return false;
            ability.StopAbility();
            return true;
        }
    }

    /// <summary>Keeps its anchor, which of its named states are on, and the shake values.</summary>
    public class CameraController : MonoBehaviour
    {
        public Transform Anchor;
        public float shakeTime;
        public float magnitude;
        internal readonly HashSet<string> activeStates = new HashSet<string>();

        public void ChangeState(string stateName, bool activate)
        {
            if (activate) activeStates.Add(stateName); else activeStates.Remove(stateName);
        }

        public bool IsStateActive(string stateName) { return activeStates.Contains(stateName); }
    }

    namespace Abilities
    {
        /// <summary>A character ability (cover, special move...): while active it drives the animator.</summary>
        public class Ability : MonoBehaviour
        {
            public bool IsActive;
            public void StopAbility() { IsActive = false; }
            public bool HasAnimatorControl() { return IsActive; }
        }
    }
}
