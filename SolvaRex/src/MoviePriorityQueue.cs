using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections;

namespace SolvaRex
{
    /// <summary>
    /// Holds uploads sorted by Size, smallest first. nextItemIndex points at the first movie whose
    /// account is not locked, or -1 if there is none.
    /// </summary>
    public class MoviePriorityQueue
    {
        private ArrayList movies;
        private Hashtable lockers;
        /// <summary>
        /// Mirrors movies.Count and is reset after every change to the list.
        /// </summary>
        public int Count;
        private int nextItemIndex = -1;

        public bool IsEmpty
        {
            // True when every queued movie belongs to a locked account, even if the list is not
            // empty.
            get { return nextItemIndex < 0; }
        }

        public MovieParams this[int i]
        {
            get
            {
                return movies[i] as MovieParams;
            }
        }

        public MoviePriorityQueue()
        {
            movies = new ArrayList();
            Count = movies.Count;
            lockers = new Hashtable();
        }

        /// <summary>
        /// inserts a movie at the specific location according to size
        /// </summary>
        /// <param name="movie"></param>
        public void push(MovieParams movie)
        {
            try
            {
                int index = 0;
                foreach (MovieParams mp in movies)
                {
                    // A strict < puts a movie after existing ones of equal size; for example, with
                    // sizes 10, 20, 20, a new 20 goes in at index 3.
                    if (movie.Size < mp.Size)
                        break;
                    index++;
                }

                movies.Insert(index, movie);
                Count = movies.Count;
                CalcNextIndex();
            }
            catch (Exception e)
            {
                DebugPrinter.write("===============================================");
                DebugPrinter.write("PriorityQueue.push Error: " + e.Message);
            }
        }

        /// <summary>
        /// push to the end of the queue
        /// </summary>
        /// <param name="movie">movie to insert to the end</param>
        public void pushToEnd(MovieParams movie)
        {
            try
            {
                movies.Add(movie);
                Count = movies.Count;
                CalcNextIndex();
            }
            catch (Exception e)
            {
                DebugPrinter.write("===============================================");
                DebugPrinter.write("PriorityQueue.push Error: " + e.Message);
            }
        }

        /// <summary>
        /// push movie to the front of the queue instead of its place by size
        /// </summary>
        /// <param name="movie">movie to insert to the start</param>
        public void pushToStart(MovieParams movie)
        {
            try
            {
                // Inserting at nextItemIndex places the movie ahead of the current next poppable
                // item, not at the absolute front.
                if (nextItemIndex != -1)
                    movies.Insert(nextItemIndex, movie);
                else
                    movies.Insert(0, movie);

                Count = movies.Count;
                CalcNextIndex();
            } 
            catch (Exception e)
            {
                DebugPrinter.write("===============================================");
                DebugPrinter.write("PriorityQueue.push Error: " + e.Message);
            }
        }

        /// <summary>
        /// pops the next item from the queue
        /// </summary>
        /// <returns>next upload param</returns>
        public MovieParams pop()
        {
            // Check IsEmpty first: with nextItemIndex at -1 the ArrayList indexer throws.
            MovieParams movie = movies[nextItemIndex] as MovieParams;
            movies.RemoveAt(nextItemIndex);
            Count = movies.Count;
            CalcNextIndex();
            return movie;
        }

        /// <summary>
        /// Removes a movie from the queue
        /// </summary>
        /// <param name="value">file path of the movie</param>
        public void remove(string value)
        {
            try
            {
                int index = 0;
                foreach (MovieParams mp in movies)
                {
                    // Only the first movie with this path is removed. The method returns at once
                    // because the list was changed inside the foreach.
                    if (mp.moviePanel.fullPath == value)
                    {
                        movies.RemoveAt(index);
                        Count = movies.Count;
                        CalcNextIndex();
                        return;
                    }
                    index++;
                }
            }
            catch (Exception e)
            {
                DebugPrinter.write("===============================================");
                DebugPrinter.write("PriorityQueue.remove Error: " + e.Message);
            }
        }

        /// <summary>
        /// Removes a movie from the queue
        /// </summary>
        /// <param name="movie">movie to remove</param>
        public void remove(MovieParams movie)
        {
            remove(movie.OriginalFileFullPath);
        }

        /// <summary>
        /// Locks a specific account, if val was not yet locked, it will be calculating the next index to pop
        /// </summary>
        /// <param name="locker">username</param>
        public void Lock(String locker)
        {
            // Locking an account that is already locked does nothing.
            if (!lockers.ContainsKey(locker))
            {
                lockers.Add(locker, locker);
                CalcNextIndex();
            }
        }

        /// <summary>
        /// Releases a specific account, if val was locked, it will be calculating the next index to pop
        /// </summary>
        /// <param name="locker">username</param>
        public void Release(String locker)
        {
            if (lockers.ContainsKey(locker))
            {
                lockers.Remove(locker);
                CalcNextIndex();
            }
        }

        private void CalcNextIndex()
        {
            if (lockers.Keys.Count == 0)
                nextItemIndex = 0;

            // Scanning from the front picks the smallest movie whose account is free. An empty
            // list, or one where every account is locked, ends at -1.
            for (int i = 0; i < movies.Count; i++)
            {
                MovieParams movieParams = movies[i] as MovieParams;

                if (!lockers.ContainsKey(movieParams.moviePanel.MyUsername))
                {
                    nextItemIndex = i;
                    return;
                }
            }

            nextItemIndex = -1;
        }
    }
}
