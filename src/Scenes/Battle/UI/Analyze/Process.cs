/*
 * Runs a small cooperative list of tasks that the analyze view uses to spread animation steps over
 * frames. Attaching a Process runs its OnInitialize at once. Each ProcessManager.Update then calls
 * OnUpdate on every process. A process that has called Kill is removed after the loop, and the
 * successor it set with Next, if any, is attached in its place. ProcessSub adds a typed Instance
 * reference that a process uses to reach its owner.
 */
namespace Peltevex.Scenes.Battle.UI.Analyze
{
    internal class ProcessManager
    {
        /// <summary>
        /// True only while Update is looping, so AllRemove can refuse to clear the list in the
        /// middle of the loop.
        /// </summary>
        private bool isUpdating;

        private System.Collections.Generic.List<Process> processList_ = new System.Collections.Generic.List<Process>();

        public void Attach(Process newProcess)
        {
            processList_.Add(newProcess);
            newProcess.OnInitialize();
        }

        public void Update()
        {
            isUpdating = true;
            System.Collections.Generic.List<Process> newList = new System.Collections.Generic.List<Process>();
            System.Collections.Generic.List<Process> delList = new System.Collections.Generic.List<Process>();
            // Removals and successors are collected and applied after the loop because the list
            // cannot change while it is being enumerated. A successor is therefore initialized
            // after the loop and gets its first OnUpdate on the next call.
            foreach (var item in processList_)
            {
                item.OnUpdate();

                if (item.IsKill())
                {
                    Process next = item.GetNext();
                    if (next != null)
                    {
                        newList.Add(next);
                    }

                    delList.Add(item);
                }
            }
            isUpdating = false;

            foreach (var del in delList)
            {
                processList_.Remove(del);
            }

            foreach (var newItem in newList)
            {
                Attach(newItem);
            }
        }
        public bool IsEmpty()
        {
            return (processList_.Count == 0);
        }

        /// <summary>
        /// Returns false and keeps every process when called from inside Update.
        /// </summary>
        public bool AllRemove()
        {
            if (isUpdating)
            {
                return false;
            }
            processList_.Clear();
            return true;
        }
    }

    internal class Process
    {
        private Process next_;

        private bool isKill_;

        public void Next(Process next)
        {
            next_ = next;
        }

        public Process GetNext()
        {
            return next_;
        }

        public void Kill()
        {
            isKill_ = true;
        }

        public bool IsKill()
        {
            return isKill_;
        }

        public virtual void OnInitialize()
        {
        }

        public virtual void OnUpdate()
        {
        }
    }

    internal class ProcessSub<T> : Process
    {
        private T instance_;

        public T Instance
        {
            get
            {
                return instance_;
            }
            set
            {
                instance_ = value;
            }
        }
    }
}
