/*
 * Lets classes that are not MonoBehaviours run Unity coroutines by forwarding start and stop calls
 * to the scene's ClientMain object, which Init finds. Init must run before any other call, and
 * coroutines run only while that object is active.
 */
using System.Collections;

using UnityEngine;



namespace Manager

{

    /// <summary>

    /// 协程管理器，用来解决未继承MonoBehavior的类不能调用协程的问题

    /// </summary>

    public class CoroutineManager : Singleton<CoroutineManager>, IManager

    {

        private MonoBehaviour mono;



        public void Init()

        {

            mono = GameObject.FindObjectOfType<ClientMain>();

        }



        public void Update()

        {

        }



        public void Destroy()

        {

        }



        public Coroutine StartCoroutine(IEnumerator routine)

        {

            return mono.StartCoroutine(routine);

        }



        public void StopCoroutine(Coroutine routine)

        {

            mono.StopCoroutine(routine);

        }



        public void StopCoroutine(IEnumerator routine)

        {

            mono.StopCoroutine(routine);

        }

    }

}
