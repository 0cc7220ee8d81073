/*
 * Ends a run when the player's trigger touches an object tagged PoolObject, Bird or Rabbit. The
 * contact marks TouchController dead, plays the death animation and, if sound is on, the death
 * clip. After a 0.3 second coroutine delay, Update shows the game-over panel, disables the four
 * spawners and deactivates the game object.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PlayerCollision : MonoBehaviour
{
    #region Variables

    public AudioSource audio_death;

    public GameObject game;
    public GameObject gameOver;

    /// <summary>
    /// Set by Wait and cleared in OnEnable, so on every run the game-over switch waits out the
    /// delay.
    /// </summary>
    ObscuredBool is_ready_to_open;

    #endregion

    #region Methods

    private void OnTriggerEnter2D (Collider2D col)
    {
        if (col.tag == "PoolObject" || col.tag == "Bird" || col.tag == "Rabbit")
        {
            TouchController.Instance.IsDead = true;
            TouchController.Instance.Player.GetComponent<Animator>().Play("player-death");

            if (Storage.Instance.Sound == "true")
            {
                audio_death.Play();
            }

            StartCoroutine(Wait());
        }
    }

    private void OnEnable ()
    {
        is_ready_to_open = false;
    }

    void Update()
    {
        if (TouchController.Instance.IsDead && is_ready_to_open)
        {
            gameOver.SetActive(true);
            ObjectsPool.Instance.DisableFunction();
            CreateDiamond.Instance.DisableFunction();
            CreateRabbit.Instance.DisableFunction();
            CreateBirds.Instance.DisableFunction();
            game.SetActive(false);
        }
    }

    IEnumerator Wait ()
    {
        yield return new WaitForSeconds(0.3f);
        is_ready_to_open = true;
    }
    #endregion
}
