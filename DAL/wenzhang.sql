CREATE TABLE dbo.wenzhang (
    ID int IDENTITY(1,1) PRIMARY KEY,
    WZname varchar(200) NOT NULL,
    WZn text,
    zuozhe varchar(50),
    leixing varchar(20),
    times datetime DEFAULT getdate(),
    Images1 image NULL,
    Images2 image NULL,
    Images3 image NULL,
    Images4 image NULL,
    Images5 image NULL
)
