/*
 * Declares C as an empty subclass of B that adds no members.
 */
using UnityEngine;

public class C : B
{

}
