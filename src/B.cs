/*
 * Declares B as an empty subclass of TestCase that adds no members.
 */
using UnityEngine;

public class B : TestCase
{

}
