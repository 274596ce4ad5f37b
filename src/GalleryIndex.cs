/*
 * Keeps the list of saved photos grouped by category and word, and stores it as index.json in the
 * persistent data folder through Unity's JsonUtility. Load reads that file, or when it is missing
 * builds an empty index from AppController's word categories and saves it at once. Lookups match
 * words by label across all categories and take the first match, and match images by label within
 * that word. Add, update and remove change only the in-memory index; Save must run afterwards for
 * changes to survive a restart.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class GalleryIndex
{
    [System.Serializable]
    public struct CategoryElement
    {
        public string label;
        public string folderName;

        public WordElement[] words;
    }

    [System.Serializable]
    public struct WordElement
    {
        public string label;
        public string folderName;
        public List<ImageElement> images;
    }

    /// <summary>
    /// Label is the capture tick count that also names the file; path is the full PNG path.
    /// </summary>
    [System.Serializable]
    public struct ImageElement
    {
        public string label;        
        public string path;
        public string description;
    }

    public CategoryElement[] categories;

    public void Save()
    {
        // Serializes this object's public fields, so categories with its nested words and image
        // lists is written.
        string json = JsonUtility.ToJson(this);
        File.WriteAllText(Application.persistentDataPath + "/index.json", json);
    }


    public GalleryIndex Load()
    {
        string path = Application.persistentDataPath + "/index.json";

        if (File.Exists(path))
        {
            // Only categories is copied over, because Load fills this existing instance instead of
            // returning the parsed one.
            GalleryIndex loadedIndex = JsonUtility.FromJson<GalleryIndex>(File.ReadAllText(path));
            if (loadedIndex != null)
            {
                categories = loadedIndex.categories;                
            }
        }
        else
        {
            Create(Singleton<AppController>.Instance.wordCategories);
            Save();
        }
        return this;
    }

    public void Create(WordCategory[] wordCategories)
    {
        // Categories and words keep the order of the configured arrays, so positions in the index
        // match WordCategory positions.
        categories = new CategoryElement[wordCategories.Length];
        for(int i = 0; i < wordCategories.Length; i++)
        {
            categories[i] = CreateCategory(wordCategories[i]);
        }
    }

    private CategoryElement CreateCategory(WordCategory wordCategory)
    {
        CategoryElement category = new CategoryElement();
        category.label = wordCategory.labelName;
        category.folderName = wordCategory.folderName;
        category.words = new WordElement[wordCategory.words.Length];

        for (int i = 0; i < wordCategory.words.Length; i++)
        {
            category.words[i] = CreateWord(wordCategory.words[i]);
        }

        return category;
    }

    private WordElement CreateWord(string word)
    {
        WordElement wordElement = new WordElement();
        wordElement.label = word;        
        wordElement.images = new List<ImageElement>();
        return wordElement;
    }

    /// <summary>
    /// Returns null when no word matches, and an empty array when the word has no photos. Every
    /// call reads each PNG from disk again; LoadImage resizes the 2 by 2 texture to the stored
    /// image size.
    /// </summary>
    public GalleryImage[] GetImagesOfWord(string word)
    {
        GalleryImage[] images = null;

        for(int i = 0; i < categories.Length; i++)
        {
            for(int j = 0; j < categories[i].words.Length; j++)
            {
                if(categories[i].words[j].label == word)
                {
                    images = new GalleryImage[categories[i].words[j].images.Count];
                    for(int k = 0; k < categories[i].words[j].images.Count; k++)
                    {
                        string path = categories[i].words[j].images[k].path;
                        byte[] fileData = File.ReadAllBytes(path);
                        Texture2D tex = new Texture2D(2, 2);
                        tex.LoadImage(fileData);

                        string label = categories[i].words[j].images[k].label;
                        string description = categories[i].words[j].images[k].description;

                        // j and i are the word and category positions, which UIGalleryPicture uses
                        // to find the label text and colour.
                        images[k] = new GalleryImage(tex, label, description, path, word, j, i);
                    }

                    return images;
                }
            }            
        }

        return images;
    }

    public void AddImage(string word, string label, string path, string description)
    {
        for (int i = 0; i < categories.Length; i++)
        {
            for (int j = 0; j < categories[i].words.Length; j++)
            {
                if (categories[i].words[j].label == word)
                {
                    ImageElement el = new ImageElement();
                    el.label = label;
                    el.description = description;                    
                    el.path = path;
                    categories[i].words[j].images.Add(el);
                    return;
                }
            }
        }
    }

    public void UpdateImageDescription(string word, string label, string description)
    {
        for (int i = 0; i < categories.Length; i++)
        {
            for (int j = 0; j < categories[i].words.Length; j++)
            {
                if (categories[i].words[j].label == word)
                {
                    for(int k = 0; k < categories[i].words[j].images.Count; k++)
                    {
                        if(categories[i].words[j].images[k].label == label)
                        {
                            // ImageElement is a struct and the list indexer returns a copy, so a
                            // new element is built and written back instead of changing the
                            // description in place.
                            ImageElement newItem = new ImageElement();
                            newItem.label = categories[i].words[j].images[k].label;                            
                            newItem.path = categories[i].words[j].images[k].path;
                            newItem.description = description;
                            categories[i].words[j].images[k] = newItem;
                            return;
                        }
                    }
                }
            }
        }
    }

    public void RemoveImage(string word, string label)
    {
        for (int i = 0; i < categories.Length; i++)
        {
            for (int j = 0; j < categories[i].words.Length; j++)
            {
                if (categories[i].words[j].label == word)
                {
                    for (int k = 0; k < categories[i].words[j].images.Count; k++)
                    {
                        if (categories[i].words[j].images[k].label == label)
                        {
                            string path = categories[i].words[j].images[k].path;                                                       
                            // A missing file is skipped, and the entry is still removed from the
                            // index.
                            if (File.Exists(categories[i].words[j].images[k].path))
                            {
                                File.Delete(path);
                            }
                            
                            categories[i].words[j].images.RemoveAt(k);
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts words that have photos, not photos: five words, of which two hold three and one
    /// photos, gives 2.
    /// </summary>
    public int GetCountForCategoryByIndex(int categoryIndex)
    {
        int count = 0;
        for (int j = 0; j < categories[categoryIndex].words.Length; j++)
        {
            if (categories[categoryIndex].words[j].images.Count > 0)
            {
                count++;
            }
        }

        return count;
    }

}
