/*
 * Eleven city destinations plus UNDEFINED last, numbered 0 to 11.
 */
using UnityEngine;

public enum DESTINATION { ZURICH, BERN, BASEL, GENEVA, LUGANO, LONDON, JOHANNESBURG, SAO_PAULO, NEW_YORK, HONG_KONG, SYDNEY, UNDEFINED }
