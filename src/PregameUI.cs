/*
 * A MonoBehaviour with no members; attaching it adds no behaviour.
 */
using Telsafen.Runner.Storage;
using UnityEngine;

public class PregameUI : MonoBehaviour
{
}
