-- The table that Mono's SqliteMembershipProvider reads and writes.
CREATE TABLE Users (
  pId CHAR(36) NOT NULL PRIMARY KEY,
  Username VARCHAR(255) NOT NULL,
  ApplicationName VARCHAR(255) NOT NULL,
  Email VARCHAR(128) NOT NULL,
  Comment VARCHAR(255),
  Password VARCHAR(128) NOT NULL,
  PasswordQuestion VARCHAR(255),
  PasswordAnswer VARCHAR(255),
  IsApproved BOOLEAN,
  LastActivityDate DATETIME,
  LastLoginDate DATETIME,
  LastPasswordChangedDate DATETIME,
  CreationDate DATETIME,
  IsLockedOut BOOLEAN,
  LastLockedOutDate DATETIME,
  FailedPasswordAttemptCount INTEGER,
  FailedPasswordAttemptWindowStart DATETIME,
  FailedPasswordAnswerAttemptCount INTEGER,
  FailedPasswordAnswerAttemptWindowStart DATETIME,
  UNIQUE (Username, ApplicationName)
);
-- The provider stores the creation time as the lockout date; an account that was never locked out
-- keeps a date before 2000 instead.
CREATE TRIGGER NeverLockedOut AFTER INSERT ON Users
BEGIN
  UPDATE Users SET LastLockedOutDate = '1754-01-01 00:00:00' WHERE pId = NEW.pId;
END;
