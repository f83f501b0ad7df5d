/*
 * Plain record pairing an IEnumerator with an associated object, a next execution time and a
 * completion flag; Object here is System.Object, since only System is imported.
 */
using System;
using System.Collections;

namespace GarvaNo
{
    // class to organize coroutins management
    public class CoroutineExec
    {
        //--------------------------------------------------
        // declarations
        public Object correspondingObject;
        public IEnumerator iEnumerator;
        public float nextExecTime;
        public bool isOver;
    }
}
