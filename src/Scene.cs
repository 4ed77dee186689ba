/*
 * Serializable per-scene settings record that pairs a scene identifier with three scene transforms
 * and the audio clip, volume and loop flag for that scene.
 */
using System;
using UnityEngine;

namespace Zalmera
{
    [Serializable] public class Scene
    {
        /// <summary>
        /// Backed by a byte, with values numbered from zero in declared order, so MainMenu is 0 and
        /// MainEntrance is 12.
        /// </summary>
        public enum Type : byte
        {
            MainMenu,
            MakeupStore,
            EntranceLeft,
            Entrance,
            EntranceRight,
            FlowerShop,
            ClothesShop,
            Salon,
            Hallway,
            PropRoom,
            Studio,
            Stage,
            MainEntrance
        }
        
        public Type currentScene;
        public Transform Right;
        public Transform Left;
        public Transform Navigator;

        public AudioClip sceneClip;
    
        /// <summary>
        /// Hidden from the Unity inspector, so it is not set there.
        /// </summary>
        [HideInInspector] public AudioController controller;
        public float volume = 1f;
        public bool Loop = true;
    }
}
