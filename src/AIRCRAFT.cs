/*
 * Five aircraft kinds, AIRPLANE through HELICOPTER, with implicit values 0 to 4.
 */
using UnityEngine;

public enum AIRCRAFT { AIRPLANE, BIPLANE, SOLAR, BALLOON, HELICOPTER }
