/*
 * Holds one loaded gallery photo: texture, index label and description, file path, and its word
 * with that word's and category's positions in the index.
 */
using UnityEngine;

public class GalleryImage
{
    public Texture2D image;
    public string label;
    public string description;
    public string filePath;
    public string word;
    public int wordIndex;
    public int categoryIndex;

    public GalleryImage(Texture2D _texture, string _label, string _description, string _filePath, string _word, int _wordIndex, int _categoryIndex)
    {
        image = _texture;
        label = _label;
        description = _description;
        filePath = _filePath;
        word = _word;
        wordIndex = _wordIndex;
        categoryIndex = _categoryIndex;
    }
}
