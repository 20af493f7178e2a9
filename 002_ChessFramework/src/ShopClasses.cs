/*
 * Plain data holders for shop query results. Each result class pairs a list of items (authors,
 * main categories, products or videos) with an Authenticated flag. Each item class is a set of
 * settable properties. The result constructors create empty lists, so a new result holds no null
 * list unless one is assigned.
 */
using System.Collections.Generic;

namespace ChessFrameWork;

#region Author

public class AuthorResult
{
    public AuthorResult()
    {
        vecAuthors = new List<Author>();
    }

    /// <summary>
    /// The public setter can replace the constructor's empty list, including with null.
    /// </summary>
    public List<Author> vecAuthors { get; set; }
    public bool Authenticated { get; set; }
}

public class Author
{
    public Author()
    {
    }

    public int ID { get; set; }
    public string strURL { get; set; }
    public string strName { get; set; }
    public string strDescription { get; set; }
    public int Products { get; set; }
}

#endregion

#region MainCategory

public class MainCategoryResult
{
    public MainCategoryResult()
    {
        MainCategories = new List<MainCategory>();
    }

    public List<MainCategory> MainCategories { get; set; }
    public bool Authenticated { get; set; }
}

public class MainCategory
{
    public MainCategory()
    {
    }

    public string Category { get; set; }
    public string URL { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
}

#endregion

#region Product

public class ProductResult
{
    public ProductResult()
    {
        vecProducts = new List<Product>();
    }

    /// <summary>
    /// As with the other result types, callers can rely on a non-null list only until the setter is
    /// used.
    /// </summary>
    public List<Product> vecProducts { get; set; }
    public bool Authenticated { get; set; }
}

public class Product
{
    public Product()
    {
    }

    public string strURL { get; set; }
    public string ID { get; set; }
    public string strName { get; set; }
    public string strDescription { get; set; }
    public string Authors { get; set; }
    public int Duration { get; set; }
    public int Lectures { get; set; }
    public int Language { get; set; }
    public int AvgRatingPercent { get; set; }
    public bool Show { get; set; }
}

#endregion

#region Video

public class VideoResult
{
    public VideoResult()
    {
        vecVideos = new List<Video>();
    }

    public List<Video> vecVideos { get; set; }
    public bool Authenticated { get; set; }
}

public class Video
{
    public string Name { get; set; }
    public string ID { get; set; }
    public string Thumb { get; set; }
    public string Authors { get; set; }
    public int Duration { get; set; }
    public int Rating { get; set; }

    public Video()
    {
    }
}

#endregion
