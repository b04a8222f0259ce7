/*
 * Ice shell around an item: a cut plays a sound, spawns a shattered-ice prefab with the shell's
 * position, z rotation and scale, then hides the shell; Melt only hides it.
 */
using UnityEngine;

public class ScriptIceCube : MonoBehaviour 
{
    [SerializeField]
    private ScriptModelCut ice_cube_cut;
    [SerializeField]
    private AudioClip impactSound;
	
    public void Cut(Vector3 distance, float angle)
    {
        ScriptAudio.PlaySound(impactSound);
        
        // SPAWN ICE CUT
        ScriptModelCut model_cut = (Instantiate(ice_cube_cut, transform.position, Quaternion.identity)) as ScriptModelCut;
        model_cut.transform.Rotate(0, 0, angle, Space.World);
        model_cut.transform.localScale = transform.localScale;
        // The distance is doubled here, so the ice prefab's particle speed-up in Init is stronger
        // than for an ordinary cut item.
        model_cut.Init(distance * 2, angle, false);

        // REMOVE MODEL
        gameObject.SetActive(false);
    }
    public void Melt()
    {
        // REMOVE MODEL
        gameObject.SetActive(false);
    }
}
